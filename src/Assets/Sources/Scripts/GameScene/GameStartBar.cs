/*
 * Runs the goal banner. The bar slides in from the left over a darkening overlay, then slides out,
 * and each stage reports to messageReceiver by message name. setMapData, called from Awake, picks
 * the goal sprite and text from the map's first success type and sets the offscreen positions
 * scaled to the window. setGameEnded reuses the bar for the result: it shows the success or fail
 * object, hides the goal sprite and text, and makes a failed game leave downward.
 */
using UnityEngine;

public class GameStartBar : MonoBehaviour {
	
	public UISprite targetSprite;
	public UISprite darkness;
	public UILabel goalLabel;
	public GameObject movingObject;
	public GameObject messageReceiver;
	
	public GameObject successObject;
	public GameObject failObject;
	
	private Vector3 objectLeftPosition;
	private Vector3 objectStopPosition;
	private Vector3 objectDisappearPosition;
	private ParticleSystem arriveEffect;	
	
	/// <summary>
	/// Set only by setGameEnded on failure; it makes outAnimation drop the bar down instead of
	/// sliding it right.
	/// </summary>
	private bool isMoveDown;
	
	// Use this for initialization
	void Awake () {
		successObject.SetActive(false);
		failObject.SetActive(false);
		
		setMapData(GameManager.mapData);
	}
	
	public void setMapData( MapData _mData ) {
		string targetName = "mode_bar_";
		string goalString = Utility.modeString( _mData, true, false ); 
		
		int arriveEffectIndex = 0;
		
		switch ( _mData.firstSuccessType ) {
		case EGameSuccessType.GatherMarble:
			targetName += "mirror";
			break;
		case EGameSuccessType.KillEveryMonster:
			targetName += "cloud";
			break;
		case EGameSuccessType.ShootDwarf:
			targetName += "dwarf";
			break;
		case EGameSuccessType.OverScore:
		case EGameSuccessType.AchieveMission:
		case EGameSuccessType.BreakMirror:
			targetName += "score";
			break;
		}
		
		goalLabel.text = goalString;
		
		
		// The font size is reduced only when the language is Japanese.
		if ( Localization.language == "Japanese" ) {
			goalLabel.fontSize = 17;
		}
		
		
		targetSprite.spriteName = targetName;
		
		// The offscreen x of ±500 is multiplied by WindowScaleFactor so the bar starts and ends
		// outside the visible area.
		objectLeftPosition = new Vector3(-500, 0, 0);
		objectLeftPosition.x *= Utility.WindowScaleFactor;
		objectStopPosition = Vector3.zero;
		objectDisappearPosition = new Vector3(500, 0, 0);
		objectDisappearPosition.x *= Utility.WindowScaleFactor;
		
		isMoveDown = false;
		
		arriveEffect = null;
	}
	
	public void setGameEnded( bool _isSucceeded ) {
		isMoveDown = !_isSucceeded;
		
		if ( !_isSucceeded ) {
			failObject.SetActive(true);
		} else {
			successObject.SetActive(true);
		}
		
		arriveEffect = null;
		targetSprite.alpha = 0;
		goalLabel.alpha = 0;
		
		movingObject.transform.localPosition = objectLeftPosition;
	}
	
	public void setInitial() {
		gameObject.transform.localPosition = Vector3.zero;
		darkness.alpha = 0;
		
		movingObject.transform.localPosition = objectLeftPosition;
	}
	
	public void animationStart() {
		float outTime = 0.78f;
		
		TweenAlpha ta = TweenAlpha.Begin( darkness.gameObject, outTime, 0.68f );
		ta.method = UITweener.Method.EaseOut;
		ta.steeperCurves = true;
		
		TweenPosition tp = TweenPosition.Begin( movingObject, outTime, objectStopPosition );
		tp.method = UITweener.Method.EaseOut;
		tp.steeperCurves = true;
		// Tells messageReceiver that the bar has stopped at center, so it can decide when to call
		// animationEnd or animationSkip.
		tp.callWhenFinished = "barFirstAnimationEnded";
		tp.eventReceiver = messageReceiver;
		SoundManager.playGameSceneSound( EGameSceneSound.BarAppear );
	}
	
	public void animationEnd() {
		outAnimation( 0.5f );
	}
	
	public void animationSkip() {
		outAnimation( 0.2f );
	}
	
	void outAnimation( float _time ) {
		float time = _time;
		if ( isMoveDown ) {
			// This overwrites the stored exit position, and the fixed 0.67s replaces the end or
			// skip duration passed in.
			objectDisappearPosition = new Vector3(0, -600, 0);
			time = 0.67f;
		}
		
		
		TweenAlpha ta = TweenAlpha.Begin( darkness.gameObject, time, 0 );
		ta.method = UITweener.Method.EaseIn;
		ta.steeperCurves = true;
		
		TweenPosition tp = TweenPosition.Begin( movingObject, time, objectDisappearPosition );
		tp.method = UITweener.Method.EaseIn;
		tp.steeperCurves = true;
		// The receiver is notified once the bar has fully left, whichever exit path was taken.
		tp.callWhenFinished = "barLastAnimationEnded";
		tp.eventReceiver = messageReceiver;
	}
	
}
