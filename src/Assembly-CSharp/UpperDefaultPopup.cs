/*
 * Drops a popup in from 700 units above its local resting spot, overshoots 85 units below it, then
 * settles back. Each step is chained by naming the next method in the tween's callWhenFinished,
 * with this object as the receiver. Once the popup has settled, subclasses reveal content by
 * overriding showObjects. popupClosed notifies a receiver object and then destroys the popup.
 */
using UnityEngine;

public class UpperDefaultPopup : MonoBehaviour 
{	
	private Vector3 originPosition;
	private Vector3 bounceLowerPosition;
	private Vector3 upperPosition;
	protected GameObject messageReceiver;
	protected string messageName;

	public void setMessageReceiver(GameObject _go)
	{
		this.messageReceiver	= _go;
	}
	
	private void Awake()
	{
		// All three positions derive from the placed local position, e.g. origin (0,0,0) gives
		// upper (0,700,0) and lower (0,-85,0).
		originPosition		= gameObject.transform.localPosition;
		upperPosition		= originPosition			+ new Vector3(0, 700, 0);
		bounceLowerPosition	= originPosition			- new Vector3(0, 85, 0);
		CGLog.Normal(originPosition + " / " + upperPosition + " / " + bounceLowerPosition);

		messageName		= "popupClosed";
		
		appear();
	}
	
	private void appear()
	{
		// Snapping up first makes the drop start above, not from where the popup was placed.
		this.gameObject.transform.localPosition	= this.upperPosition;
		
		TweenPosition tweenPosition	= TweenPosition.Begin(this.gameObject, .45f, this.bounceLowerPosition);
		tweenPosition.method			= UITweener.Method.EaseInOut;
		tweenPosition.callWhenFinished	= "bounceBack";
		// The finish callback is looked up by name on this object, so private methods like
		// bounceBack still receive it.
		tweenPosition.eventReceiver		= this.gameObject;
		
	}
	
	private void bounceBack()
	{
		TweenPosition tweenPosition 	= TweenPosition.Begin(this.gameObject, .15f, originPosition);
		tweenPosition.method			= UITweener.Method.EaseOut;
		tweenPosition.callWhenFinished	= "showObjects";
		tweenPosition.eventReceiver		= this.gameObject;
		
	}
	
	protected virtual void showObjects()
	{
	}
	
	private void disappear()
	{
		TweenPosition tweenPosition		= TweenPosition.Begin(this.gameObject, .15f, this.bounceLowerPosition);
		tweenPosition.method			= UITweener.Method.EaseIn;
		tweenPosition.callWhenFinished	= "moveUp";
		tweenPosition.eventReceiver		= this.gameObject;
	}
	
	private void moveUp()
	{
		TweenPosition tweenPosition		= TweenPosition.Begin(this.gameObject, .45f, this.upperPosition);
		tweenPosition.method			= UITweener.Method.EaseInOut;
		tweenPosition.callWhenFinished	= "removePopup";
		tweenPosition.eventReceiver		= this.gameObject;
	}

	protected void popupClosed()
	{
		// setMessageReceiver must run before this; subclasses may change messageName from
		// "popupClosed".
		messageReceiver.SendMessage(messageName);

		UnityEngine.Object.Destroy(gameObject);
	}
}
