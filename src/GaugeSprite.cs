/*
 * Shrinks a UISprite to a fraction of the width it had at Awake, anchored on its left edge, either
 * at once or through an eased width tween.
 */
using UnityEngine;

public class GaugeSprite : MonoBehaviour {
	
	protected UISprite sprite;
	protected float width = 0;
	
	void Awake () {	
		initSprite();
	}
	
	protected virtual void initSprite() {
		sprite = GetComponent<UISprite>();
		if (sprite == null) {
			CGLog.Error("ATTACH THIS COMPONENT TO SPRITE");
			return;
		}
		sprite.pivot = UIWidget.Pivot.Left;
		width = sprite.width;
	}

	public virtual void setPercent(float _percent, bool _animated) {
		// The result is clamped to 1 through the full width: with a width of 200, 0.25 gives 50,
		// 1.5 gives 200, and 0 gives 1.
		float to = width * _percent;
		if (to > width) 	to = width;
		if (to < 1) 		to = 1;

		if (_animated) {
			TweenWidth tw = TweenWidth.Begin(sprite, 0.8f, (int)to);
			tw.steeperCurves = true;
			tw.method = UITweener.Method.EaseOut;
			tw.callWhenFinished = "biggerAnimationEnded";
			tw.eventReceiver = gameObject;
		} else {
			sprite.width = (int)to;
		}
	}
}
