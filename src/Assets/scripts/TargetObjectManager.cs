/*
 * Drives the goal panel effects in the game scene. On wake it hides four sprites. setSuccessType
 * enables only the target object whose list index equals the success type. endingEffectStart
 * starts two alpha pulses, on the aura and the bar effect, that loop because each tween names the
 * opposite method as its finish callback on this object. endingEffectEnd destroys those tweens and
 * zeroes the alphas. checkAnimation plays a one-time zoom-in of the check mark with a sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetObjectManager : MonoBehaviour {
	
	// set objects in inspector view
	public List<GameSceneTargetObject> targetObjects;
	
	public UISprite bgAuraSprite;
	public UISprite barHaloSprite;
	public UISprite barEffectSprite;
	public UISprite checkSprite;
	
	void Awake( ) {
		bgAuraSprite.alpha = 0.0f;
		barHaloSprite.alpha = 0.0f;
		barEffectSprite.alpha = 0.0f;
		checkSprite.alpha = 0.0f;
	}
	
	public void setSuccessType ( EGameSuccessType _sucType ) {
		// The list order must follow the enum values. For example, a success type that casts to 1
		// enables only element 1 and disables the rest. Null entries are skipped.
		for( int i=0 ; i < targetObjects.Count ; i++ ) {
			GameSceneTargetObject obj = targetObjects[i] ;
			if( obj != null ) {
				if( i != (int)_sucType ) {
					obj.targetEnabled = false ;
				}
				else {
					obj.targetEnabled = true;
				}
			}
		}
	}
	
	public void endingEffectStart( ) {
		haloFadeAnimation( );
		effectFadeAnimation( );
	}
	
	public void checkAnimation( ) {
		if( GameManager.mapData.firstSuccessType == EGameSuccessType.AchieveMission )
			return ;
		
		// TweenSize.Begin adds a TweenSize component, so its presence means the check animation
		// already ran, and any later call returns here.
		TweenSize size = checkSprite.gameObject.GetComponent<TweenSize>( );
		if( size != null ) {
			return ;
		}

		TweenAlpha alpha = TweenAlpha.Begin( checkSprite.gameObject, 0.4f, 1.0f );
		alpha.method = UITweener.Method.EaseOut ;
		
		int width = checkSprite.width ;
		int height = checkSprite.height ;
		// The sprite starts at four times its size and shrinks back over 0.9 s. For example, 50×40
		// starts at 200×160.
		checkSprite.width = width * 4 ;
		checkSprite.height = height * 4 ;
		size = TweenSize.Begin( checkSprite, 0.9f, width, height );
		size.method = UITweener.Method.EaseIn ;
		size.steeperCurves = true ;
		SoundManager.playGameSceneSound( EGameSceneSound.GoalComplete );
	}
	
	public void endingEffectEnd( ) {
		// Destroying the tween stops it before its finish callback fires, which breaks the fade
		// loop. Setting alpha then hides the sprite at once.
		TweenAlpha _tAlpha = bgAuraSprite.GetComponent<TweenAlpha>();
		if( _tAlpha != null ) {
			Destroy( _tAlpha );
		}
		bgAuraSprite.alpha = 0.0f;
		
		_tAlpha = barEffectSprite.GetComponent<TweenAlpha>( );
		if( _tAlpha != null ) {
			Destroy( _tAlpha ) ;
		}
		barEffectSprite.alpha = 0.0f;
	}
	
	private void barShakeAnimation( ) {
		// barShakeAnimation and barShakeBigger call each other through the finish callback,
		// scaling the aura between 1.02 and 1 every 0.11 s.
		TweenScale scale = TweenScale.Begin( bgAuraSprite.gameObject, 0.11f, new Vector3( 1.02f, 1.02f, 1.0f ) ) ;
		scale.method = UITweener.Method.EaseOut;
		scale.callWhenFinished = "barShakeBigger";
		scale.eventReceiver = gameObject ;
	}
	
	private void barShakeBigger( ) {
		TweenScale scale = TweenScale.Begin( bgAuraSprite.gameObject, 0.11f, Vector3.one ) ;
		scale.method = UITweener.Method.EaseOut;
		scale.callWhenFinished = "barShakeAnimation";
		scale.eventReceiver = gameObject ;
	}
	
	private void haloFadeAnimation( ) {
		// This halo pulse fades in over 0.4 s, then haloHideAnimation fades it out over 0.4 s, and
		// the pair repeats.
		TweenAlpha alpha = TweenAlpha.Begin( bgAuraSprite.gameObject, 0.4f, 1.0f );
		alpha.method = UITweener.Method.EaseIn ;
		alpha.callWhenFinished = "haloHideAnimation" ;
		alpha.eventReceiver = gameObject;
	}
	
	private void haloHideAnimation( ) {
		TweenAlpha alpha = TweenAlpha.Begin( bgAuraSprite.gameObject, 0.4f, 0.0f );
		alpha.method = UITweener.Method.EaseOut ;
		alpha.callWhenFinished = "haloFadeAnimation";
		alpha.eventReceiver = gameObject ;
	}
	
	// star bar animations
	private void effectFadeAnimation( ) {
		TweenAlpha alpha = TweenAlpha.Begin( barEffectSprite.gameObject, 0.4f, 1.0f );
		alpha.method = UITweener.Method.EaseIn ;
		alpha.callWhenFinished = "effectHideAnimation" ;
		alpha.eventReceiver = gameObject;
	}
	
	private void effectHideAnimation( ) {
		TweenAlpha alpha = TweenAlpha.Begin( barEffectSprite.gameObject, 0.4f, 0.0f );
		alpha.method = UITweener.Method.EaseOut ;
		alpha.callWhenFinished = "effectFadeAnimation";
		alpha.eventReceiver = gameObject ;
	}
}
