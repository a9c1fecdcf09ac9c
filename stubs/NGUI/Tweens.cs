// Stands in for NGUI's UITweener and its tweens: each runs in Update over `duration` seconds, then sends `callWhenFinished` to `eventReceiver`.
using UnityEngine;

/// <summary>
/// Update moves a factor from 0 to 1 once the delay has passed, eases it and hands it to OnUpdate.
/// The static Begin methods restart a tween from the object's current value toward a target.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	/// <summary>
	/// There is no PingPong style, which NGUI's UITweener has.
	/// </summary>
	public enum Style { Once, Loop }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool steeperCurves;
	public float delay;
	public float duration = 1f;
	public string callWhenFinished;
	public object userData;
	GameObject mEventReceiver;
	float mWaited;
	float mFactor;

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public GameObject eventReceiver
	{
		get { return mEventReceiver; }
		set { mEventReceiver = value; }
	}

	void Update()
	{
		// Time scale never applies here; NGUI uses scaled time when ignoreTimeScale is off.
		float delta = Time.unscaledDeltaTime;
		if (mWaited < delay)
		{
			mWaited += delta;
			return;
		}
		mFactor += duration > 0f ? delta / duration : 1f;
		if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		if (style == Style.Once && mFactor >= 1f)
		{
			OnUpdate(1f);
			enabled = false;
			if (mEventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				mEventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		else OnUpdate(Ease(mFactor));
	}

	float Ease(float t)
	{
		if (method == Method.EaseIn)
		{
			t = 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			return steeperCurves ? t * t : t;
		}
		if (method == Method.EaseOut)
		{
			t = Mathf.Sin(t * Mathf.PI * 0.5f);
			return steeperCurves ? 1f - (1f - t) * (1f - t) : t;
		}
		if (method == Method.EaseInOut)
		{
			// NGUI's EaseInOut curve is t − sin(2πt)/2π; this half cosine has the same ends but a
			// different shape.
			t = 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
			if (steeperCurves) t = t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		}
		return t;
	}

	// sets the tweened value for the eased factor f (0 = from, 1 = to)
	protected abstract void OnUpdate(float f);

	protected static float Lerp(float from, float to, float f)
	{
		return from * (1f - f) + to * f;
	}

	// finds or adds the tween on go and starts it over; the old finish callback is cleared
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.style = Style.Once;
		comp.mWaited = 0f;
		comp.mFactor = 0f;
		comp.mEventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f)
	{
		transform.localPosition = from * (1f - f) + to * f;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f)
	{
		transform.localScale = from * (1f - f) + to * f;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	// lerps the Euler angles, so a turn to 359 goes the whole way round
	protected override void OnUpdate(float f)
	{
		transform.localRotation = Quaternion.Euler(from * (1f - f) + to * f);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = go.transform.localRotation.eulerAngles;
		comp.to = rot.eulerAngles;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f)
	{
		// Only a UIWidget fades here; NGUI's TweenAlpha also fades a UIPanel.
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Lerp(from, to, f);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		UIWidget w = go.GetComponent<UIWidget>();
		comp.from = w != null ? w.alpha : 1f;
		comp.to = alpha;
		return comp;
	}
}

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float f)
	{
		GetComponent<UIWidget>().width = Mathf.RoundToInt(Lerp(from, to, f));
	}

	public static TweenWidth Begin(UIWidget widget, float duration, int width)
	{
		TweenWidth comp = Begin<TweenWidth>(widget.gameObject, duration);
		comp.from = widget.width;
		comp.to = width;
		return comp;
	}
}

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float f)
	{
		GetComponent<UIWidget>().height = Mathf.RoundToInt(Lerp(from, to, f));
	}

	public static TweenHeight Begin(UIWidget widget, float duration, int height)
	{
		TweenHeight comp = Begin<TweenHeight>(widget.gameObject, duration);
		comp.from = widget.height;
		comp.to = height;
		return comp;
	}
}

// not in stock NGUI: width and height together
public class TweenSize : UITweener
{
	public Vector2 from = new Vector2(100f, 100f);
	public Vector2 to = new Vector2(100f, 100f);

	public UIWidget cachedWidget
	{
		get { return GetComponent<UIWidget>(); }
	}

	protected override void OnUpdate(float f)
	{
		cachedWidget.width = Mathf.RoundToInt(Lerp(from.x, to.x, f));
		cachedWidget.height = Mathf.RoundToInt(Lerp(from.y, to.y, f));
	}

	public static TweenSize Begin(UIWidget widget, float duration, int width, int height)
	{
		TweenSize comp = Begin<TweenSize>(widget.gameObject, duration);
		comp.from = new Vector2(widget.width, widget.height);
		comp.to = new Vector2(width, height);
		return comp;
	}
}
