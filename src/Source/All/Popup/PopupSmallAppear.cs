/*
 * Shows a small popup that grows and moves from a given point to its placed center while a dark
 * backdrop fades in, then pops in an OK button that closes it. Awake records the placed positions
 * and backdrop alpha and hides everything, so appear works only after that setup. Subclasses can
 * hook movePopupEnded, nextButtonAppeared and okButtonClicked.
 */
using UnityEngine;

public class PopupSmallAppear : MonoBehaviour
{
	public UISprite darkness;
	private float darknessAlpha;

	public GameObject popupObject;
	private Vector3 popupCenterDestPosition;
	public UIButton okButton;
	private Vector3 okButtonOriginPosition;

	protected GameObject             messageReceiver;
	
	void Awake()
	{
		setInitialValues();
	}
	
	protected void setInitialValues()
	{
		if (darkness != null)
		{
			darknessAlpha = darkness.alpha;
			darkness.alpha = 0f;
		}
		else { CGLog.Error("SET DARKNESS OBJECT"); }
		
		if (popupObject != null)
		{
			popupCenterDestPosition = popupObject.transform.localPosition;
			popupObject.gameObject.SetActive(false);
		}
		else { CGLog.Error("SET POPUPOBJECT"); }

		if (okButton != null)
		{
			okButtonOriginPosition = okButton.transform.localPosition;
			okButton.gameObject.SetActive(false);

			// A FunctionCallButton already on the button keeps its own settings, and only a newly
			// added one is wired to okButtonClicked.
			FunctionCallButton _fcb = okButton.gameObject.GetComponent<FunctionCallButton>();
			if (_fcb == null)
			{
				_fcb = okButton.gameObject.AddComponent<FunctionCallButton>();
				_fcb.mReceiver = gameObject;
				_fcb.functionName = "okButtonClicked";
			}
		}
		else { CGLog.Error("SET OK BUTTON"); }
	}
	
	protected void appear(Vector3 _pos)
	{
		popupObject.transform.localPosition = _pos;
		float _time = 0.67f;
		
		popupObject.gameObject.SetActive(true);
		TweenPosition pTween = TweenPosition.Begin(popupObject, _time, popupCenterDestPosition);
		pTween.steeperCurves = true;
		pTween.method = UITweener.Method.EaseOut;
		// Only the position tween reports completion; the scale and fade tweens share its duration
		// and easing.
		pTween.callWhenFinished = "movePopupEnded";
		pTween.eventReceiver = gameObject;
		
		popupObject.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		TweenScale sTween = TweenScale.Begin(popupObject, _time, Vector3.one);
		sTween.method = pTween.method;
		sTween.steeperCurves = pTween.steeperCurves;
		
		TweenAlpha darknessMover = TweenAlpha.Begin(darkness.gameObject, _time, darknessAlpha);
		darknessMover.steeperCurves = pTween.steeperCurves;
		darknessMover.method = pTween.method; 

	}
	
	virtual protected void movePopupEnded()
	{
		// The OK button appears 0.7 seconds after the popup settles, growing from 0.03 to full
		// size over 0.25 seconds.
		Invoke("nextButtonAppear", 0.7f);
	}
	
	private void nextButtonAppear()
	{
		okButton.gameObject.SetActive(true);
		okButton.transform.localPosition = okButtonOriginPosition;
		okButton.transform.localScale = new Vector3(0.03f, 0.03f, 0.03f);
		TweenScale sTween = TweenScale.Begin(okButton.gameObject, 0.25f, Vector3.one);
		sTween.steeperCurves = true;
		sTween.method = UITweener.Method.EaseOut;

		nextButtonAppeared();
	}

	virtual protected void nextButtonAppeared()
	{

	}
	
	virtual protected void okButtonClicked()
	{
		// Without a receiver, the popup destroys its own object.
		if (messageReceiver != null)
		{
			messageReceiver.SendMessage("smallPopupClosed", this);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
