/*
 * Shows the gravity change indicator. setInitialSize shrinks it to near zero at a bottom position,
 * and setDirection swaps the arrow sprite. playScaleAnimation eases scale and position in, or back
 * out, over 0.41 seconds. When the move ends it sends indicatorAnimationEnded to messageReceiver.
 */
using UnityEngine;

public class GravityChangeIndicatorManager : MonoBehaviour {
	public UISprite 		arrow;
	public UISprite			bg;
	private Vector3 		smallerScale;
	private Vector3 		sidePosition;

	public GameObject 		messageReceiver;


	void Awake()
	{
	}

	/// <summary>
	/// Must run before playScaleAnimation, because its scale and position are the move-out targets.
	/// </summary>
	public void  setInitialSize() { // only for first setup
		
		smallerScale = new Vector3(0.01f, 0.01f, 1.0f);
		gameObject.transform.localScale = smallerScale;
		sidePosition = new Vector3(-0f, -340, 0.0f);
		gameObject.transform.localPosition = sidePosition;
	}

	public void setDirection(EGravityDirection _dir , string _src){
		arrow.spriteName = _src;
	}
	
	public void playScaleAnimation(bool _isMoveIn)
	{

		Vector3		scaleUpSizeVec3	= smallerScale;
		Vector3		leftBottomPositionVec3 	= sidePosition ;
		
		if(_isMoveIn)
		{
			scaleUpSizeVec3 = new Vector3(1 , 1 , 1);
			leftBottomPositionVec3 = new Vector3(35 , -260 , 0);
		}

		float duration = 0.41f;
		
		TweenScale scaleUpTween= TweenScale.Begin(gameObject, duration, scaleUpSizeVec3);
		scaleUpTween.method=UITweener.Method.EaseOut;
		

		TweenPosition	movePosTween	= TweenPosition.Begin(gameObject, duration, leftBottomPositionVec3);
		movePosTween.method=UITweener.Method.EaseOut;
		
		movePosTween.eventReceiver	= messageReceiver;
		movePosTween.callWhenFinished	= "indicatorAnimationEnded";
		
	}
}
