/*
 * Slides the scene's ParentObject sideways by moveValue and back, while a background sprite slides
 * in from the window edge. resetPosition records both position pairs. moveIn and moveOut start the
 * tweens. When the parent tween ends it calls sendMessage, which clears the busy flag and forwards
 * a named message to the caller's receiver.
 */
using UnityEngine;

public class ParentObjectMover : MonoBehaviour
{
	public bool isMoving { get { return mIsMoving; } }

	private ParentObject pObject;

	public bool left;
	public UISprite bgSprite;

	public float moveValue;

	private Vector3 initialPosition;
	private Vector3 destPosition;

	private Vector3 bgHidePosition;
	private Vector3 bgShowPosition;

	private bool mIsMoving;

	private GameObject eventReceiver;
	private string callWhenFinished;

	void Awake()
	{
		pObject = ParentObject.Find;
		if (pObject == null) { CGLog.Error("CANNOT FIND ParentObject"); }
		else {
			resetPosition();
		}
		mIsMoving = false;
	}

	public void resetPosition()
	{
		if (pObject == null) { CGLog.Error("CANNOT FIND ParentObject so cannot reset position"); }
		else {
			initialPosition = pObject.transform.localPosition;
			destPosition = initialPosition;
			// The shown position is the start shifted by moveValue along x, and moveOut returns to
			// initialPosition.
			destPosition.x += moveValue;
		}

		if (bgSprite == null) { CGLog.Error("LINK BGSprite"); }
		else {
			bgHidePosition = Utility.WindowSize;
			// The hide position sits half a window width toward the chosen side, so width 1280
			// with left gives x -640. The show position moves 50 inward, to -590.
			float _ratio = left ? -0.5f : 0.5f;
			bgHidePosition.x *= _ratio;
			bgHidePosition.y = 0f;
			bgHidePosition.z = 0f;

			bgSprite.transform.localPosition = bgHidePosition;

			bgShowPosition = bgHidePosition;
			float _addition = left ? 50f : -50f;
			bgShowPosition.x += _addition;
		}
	}

	public void moveIn(GameObject _eventReceiver)
	{
		// moveBG must run before move, because move sets mIsMoving and moveBG refuses while it is
		// set. The map plate is notified only when a new move actually starts.
		moveBG(true);

		if (move(destPosition, _eventReceiver, "parentObjectMoveInEnded")) {
			MapPlateDraggable _mpd = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
			if (_mpd != null) {
				_mpd.gameReady();
			}
		}
	}
	
	public void moveOut(GameObject _eventReceiver)
	{
		moveBG(false);

		if (move(initialPosition, _eventReceiver, "parentObjectMoveOutEnded")) {
			MapPlateDraggable _mpd = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
			if (_mpd != null) {
				_mpd.gameResume();
			}
		}
	}

	private bool move(Vector3 _dest, GameObject _eventReceiver, string _callWhenFinished)
	{
		// A call made during a running move is ignored, and its receiver never gets a message.
		if (mIsMoving) { return false; }

		mIsMoving = true;
		eventReceiver = _eventReceiver;
		callWhenFinished = _callWhenFinished;

		TweenPosition _tp = TweenPosition.Begin(pObject.gameObject, 0.6f, _dest);
		_tp.steeperCurves = true;
		_tp.method = UITweener.Method.EaseInOut;
		_tp.callWhenFinished = "sendMessage";
		_tp.eventReceiver = gameObject;

		return true;
	}

	private bool moveBG(bool _moveIn)
	{
		if (mIsMoving || bgSprite == null) { return false; }

		Vector3 _dest = _moveIn ? bgShowPosition : bgHidePosition;
		TweenPosition _tp = TweenPosition.Begin(bgSprite.gameObject, 0.4f, _dest);
		_tp.steeperCurves = true;
		_tp.method = _moveIn ? UITweener.Method.EaseOut : UITweener.Method.EaseIn;

		return true;
	}

	private void sendMessage()
	{
		mIsMoving = false;
		if (eventReceiver != null) {
			eventReceiver.SendMessage(callWhenFinished);
		}
	}
}
