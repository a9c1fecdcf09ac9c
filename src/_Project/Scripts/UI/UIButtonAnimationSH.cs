/*
 * Gives a button scale feedback on press and release plus a continuous idle wobble. OnPress grows
 * the button while held; on release it shrinks by an amount tied to how long it was held,
 * sizeRollback restores the original scale, and the idle coroutine restarts. autoPress drives the
 * same path from code with a timed release and softer motion.
 */
using UnityEngine;
using System.Collections;

public class UIButtonAnimationSH : MonoBehaviour
{
	private Vector3		originScale;
	private float		biggerScaleValue;
	private float		smallerScaleValue;
	private bool		isPressed;
	private float		pressedTime;
	public  float		autoPressTime;
	private float		minPushingTime;
	private float		maxPushingTime;
	public  float		pushingTime = 0.1f;

	public BoxCollider	collider;
	public  float		colliderScale = 1.0f;

	private void Awake()
	{
		originScale			= gameObject.transform.localScale;
		biggerScaleValue	= 1.22f;
		smallerScaleValue	= 0.78f;
		maxPushingTime		= 0.2f;
		minPushingTime		= 0.03f;

		// Fix for not working proper OnPress()
		collider = GetComponent<BoxCollider>();
		// Sizes the collider to the largest width and height among active child widgets, times
		// colliderScale.
		if (collider != null && transform.childCount > 0)
		{
			int maxWidth = 0;
			int maxHeight = 0;
			for (int i = 0; i < transform.childCount; i++)
			{
				UIWidget widget = transform.GetChild(i).GetComponent<UIWidget>();
				if (widget == null || !widget.gameObject.activeSelf)
					continue;

				maxWidth = Mathf.Max(maxWidth, widget.width);
				maxHeight = Mathf.Max(maxHeight, widget.height);
			}

			collider.size = new Vector3(maxWidth, maxHeight, 0) * colliderScale;
		}
	}

	// Use this for initialization
	void Start ()
	{
		ShowIdleAnimation ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isPressed)
		{
			pressedTime += Time.deltaTime;
		}
	}

	private void ShowIdleAnimation()
	{
		StopCoroutine("ScaleUpDownAnimation");
		StartCoroutine("ScaleUpDownAnimation");
	}

	private IEnumerator ScaleUpDownAnimation()
	{
		// A zero autoPressTime turns off the idle wobble.
		if (autoPressTime == 0)
			yield break;

		float accumTime = 0;
		Vector3 scale = originScale;
		float randWaitTime = Random.Range(0.0f, 1.0f);
		float size = 0.04f;
		yield return new WaitForSeconds(randWaitTime);

		while(true)
		{
			accumTime += Time.deltaTime;

			// One full cycle per second; x and y swing between 1 and 1.04 times the original
			// scale, a quarter cycle apart.
			float degree = accumTime * 360 * Mathf.Deg2Rad;

			scale.x = originScale.x * (1 + (1 + Mathf.Sin(degree)) / 2 * size);
			scale.y = originScale.y * (1 + (1 + Mathf.Cos(degree)) / 2 * size);

			transform.localScale = scale;

			yield return null;
		}
	}

	public void autoPress()
	{
		OnPress(true, true);

		// The hold is clamped to 0.03–0.2 seconds before autoPressCancel releases it.
		float tempPushingTime = pushingTime;
		if(tempPushingTime > maxPushingTime)
		{
			tempPushingTime = maxPushingTime;
		}
		if(tempPushingTime < minPushingTime)
		{
			tempPushingTime = minPushingTime;
		}

		Invoke("autoPressCancel", tempPushingTime);
	}

	private void autoPressCancel()
	{
		OnPress(false, true);

		CancelInvoke();
	}

	public void OnPress(bool _isPressed)
	{
		OnPress(_isPressed, false);
	}

	public void OnPress(bool _isPressed, bool _isAuto)
	{
		isPressed = _isPressed;
		if(isPressed)
		{
			pressedTime		= 0.0f;
			// Pressing cancels a pending autoPressCancel and stops the idle wobble.
			CancelInvoke();
		}

		float scaleTime		= _isPressed ? 0.2f : scaleSmallerTime;

		float scaleValue	= 1.0f;
		scaleValue			= _isPressed ? biggerScaleValue : 1.0f - scaleSmallerTime;

		if(_isAuto)
		{
			if(!_isPressed)
			{
				scaleTime *= 1.7f;
			}
			else
			{
				scaleTime *= 1.25f;
			}

			// Auto presses soften the scale: 1.22 becomes about 1.107.
			scaleValue = Mathf.Pow(scaleValue, 0.51f);
		}


		Vector3 scaleVector = originScale * scaleValue;
		scaleVector.z	= originScale.z;

		TweenScale ts = TweenScale.Begin(gameObject, scaleTime, scaleVector);
		ts.steeperCurves	= true;
		ts.method			= UITweener.Method.EaseOut;

		if(!_isPressed)
		{
			ts.callWhenFinished = "sizeRollback";
			ts.eventReceiver    = gameObject;
		}
	}

	/// <summary>
	/// Sets both the release shrink and its duration: sqrt(pressedTime)*0.27 clamped to 0.03–0.23,
	/// so a 0.25-second hold shrinks to 0.865 over 0.135 seconds.
	/// </summary>
	private float scaleSmallerTime
	{
		get
		{
			float returnValue = Mathf.Sqrt(pressedTime) * 0.27f;
			if(returnValue > 0.23f)
			{
				returnValue = 0.23f;
			}
			if(returnValue < 0.03f)
			{
				returnValue = 0.03f;
			}
			return returnValue;
		}
	}

	private void sizeRollback()
	{
		TweenScale ts	= TweenScale.Begin(gameObject, scaleSmallerTime * 0.6f, originScale);
		ts.method		= UITweener.Method.EaseOut;
		ts.callWhenFinished = "ShowIdleAnimation";
		ts.eventReceiver    = gameObject;
	}

	/// <summary>
	/// Hides MonoBehaviour.CancelInvoke so every cancel also stops the idle coroutine.
	/// </summary>
	public new void CancelInvoke()
	{
		base.CancelInvoke();
		StopCoroutine ("ScaleUpDownAnimation");
	}
}
