/*
 * Plays a frame-by-frame animation on the UISprite of the same object by swapping its sprite name
 * on a timer. startAnimation builds the frame order, shuffled if randomAnimation is set, and
 * schedules nextAnimation with Invoke. Each nextAnimation call shows one frame, sizes the sprite
 * and then schedules itself again. The chain ends when pauseAnimation, stopAnimation or OnDestroy
 * cancels it. If messageReceiver is set, it gets "stopMotionBegan", "stopMotionPassed" on each
 * frame and "stopMotionEnded".
 */
using UnityEngine;
using System.Collections.Generic;

// attach this script on prefab

public class StopMotionSprite : MonoBehaviour {

	private UISprite sprite;
	private List<int> indexList;

	private int mFrameCount;
	private int currentFrame;
	private float mFrameTime;
	private bool mIsRepeat;
	private string mNameFormat;

	private int mForceWidth;
	private int mForceHeight;
	
	private bool mRandomAnimation;
	
	private GameObject mMessageReceiver;

	// Use this for initialization
	void Awake () {
		sprite = gameObject.GetComponent<UISprite>( ) ;
		if( sprite == null ) {
			CGLog.Error( "ATTACH THIS COMPONENT TO UISprite" );
			return ;
		}
		
		// Default delay is 1/60 s, about 0.0167 s per frame, until frameTime is set.
		mFrameTime = 1.0f/60.0f ;
		currentFrame = 0;
		mForceWidth = 0;
		mForceHeight = 0;
		indexList = new List<int>( );
	}

	public int frameCount {
		get { return mFrameCount; }
		set { mFrameCount = value; }
	}

	public float frameTime {
		get { return mFrameTime; }
		set { mFrameTime = value; }
	}

	public bool isRepeat {
		get { return mIsRepeat; }
		set { mIsRepeat = value; }
	}

	public string nameFormat {
		set { mNameFormat = value; }
	}

	private string currentSpriteName {
		get {
			if( mNameFormat == null )
				return string.Empty ;

			// The name is the format, an underscore, then the frame index: format "run" with index
			// 3 gives "run_3". An empty format gives just "3", and a null format gives an empty
			// name.
			string _name = mNameFormat;
			if( !_name.Equals( string.Empty ) ) 
				_name = _name + "_" ;

			int _index = indexList[currentFrame];
			_name = _name + _index.ToString( ) ;

			return _name ;
		}
	}

	public int forceWidth {
		set { mForceWidth = value; }
	}
	public int forceHeight {
		set { mForceHeight = value; }
	}
	public bool randomAnimation {
		set { mRandomAnimation = value; }
	}

	public void startAnimation( ) {
		if( mMessageReceiver != null )
			mMessageReceiver.SendMessage( "stopMotionBegan" );

		makeIndexList( ) ;
		// Starts at -1 because nextAnimation increments first, so the first frame shown is 0.
		currentFrame = -1 ;

		Invoke( "nextAnimation", mFrameTime );
	}
	
	private void makeIndexList( ) {
		indexList.Clear( ) ;
		
		for( int i=0 ; i<mFrameCount ; i++ ) {
			int _index = i ;
			indexList.Add( _index ) ;
		}
		
		// for shuffling
		if( mRandomAnimation ) {
			// Fisher–Yates shuffle: each pass swaps slot i-1 with a random slot in [0, i), since
			// the integer Random.Range excludes its upper bound.
			for( int i=mFrameCount ; i>0 ; --i ) {
				int _tempIndex = indexList[i-1];
				int _nextIndex = Random.Range( 0, i ) ;
				int _tempIndex2 = indexList[_nextIndex];
				
				indexList[i-1] = _tempIndex2 ;
				indexList[_nextIndex] = _tempIndex ;
			}
		}
	}

	/// <summary>
	/// Keeps currentFrame and indexList. startAnimation rebuilds the list and begins again from the
	/// first frame.
	/// </summary>
	public void pauseAnimation( ) {
		CancelInvoke( );
	}

	public void stopAnimation( ) {
		CancelInvoke( );
		indexList.Clear( ) ;
		
		if( mMessageReceiver != null )
			mMessageReceiver.SendMessage( "stopMotionEnded" );
	}

	private void nextAnimation( ) {
		currentFrame ++ ;
		// After the last frame, a repeating animation rebuilds the list (reshuffled when random)
		// and restarts at 0. Otherwise stopAnimation clears the list and reports the end.
		if( currentFrame >= frameCount ) {
			if( mIsRepeat ) {
				makeIndexList( ) ;
				currentFrame = 0 ;
			}
			else {
				stopAnimation( );
				return ;
			}
		}

		sprite.spriteName = currentSpriteName ;
		// Both forced sizes must be positive. Otherwise the sprite takes its own pixel size.
		if( mForceWidth > 0 && mForceHeight > 0 ) {
			sprite.width = mForceWidth ;
			sprite.height = mForceHeight ;
		}
		else {
			sprite.MakePixelPerfect( ) ;
		}
		
		if( mMessageReceiver != null )
			mMessageReceiver.SendMessage( "stopMotionPassed" );

		// Rescheduling here keeps the loop alive until CancelInvoke is called.
		Invoke( "nextAnimation", mFrameTime );
	}
	
	// for general
	public GameObject messageReceiver {
		get { return mMessageReceiver; }
		set { mMessageReceiver = value; }
	}
	
	void OnDestroy( ) {
		CancelInvoke( "nextAnimation" );
	}
}
