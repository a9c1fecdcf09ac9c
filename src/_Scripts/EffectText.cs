/*
 * Shows floating text on a UILabel that can be replayed. setAtlasAndFont must run first to fetch
 * the label. One of the setters then sets the text style and chooses the animation type.
 * effectBegan sets effectTime and starts that type's tweens. restartEffect and endEffect both call
 * resetValue, which restores alpha, scale and position so the object can play again from the same
 * state.
 */
using UnityEngine;

public class EffectText : Effect {

	UILabel label;
	EEffectTextType effectTextType;
	float fadeTime;

	void Awake () {
		effectTextType = EEffectTextType.ScaleUpFade;
		// fadeTime is the tail of the ScaleUp animation. The scale tween runs for 0.76 - 0.11 =
		// 0.65s, and then fastFadeOut fades over 0.11 - 0.01 = 0.10s.
		fadeTime = 0.11f;
	}

	// -----------------------------------

	public override void setAtlasAndFont (UIAtlas _atlas, UIFont _font)	{
		base.setAtlasAndFont(_atlas, _font);

		label = gameObject.GetComponent<UILabel>();
		label.font = _font;
		label.depth = 100;	// 씬상에서 기존 기준보다 높게 잡아줘서 애니메이션 동작할 때 시선을 잡을 수 있도록 합니다. 단 애니메이션 종료 후에는 Destroy시킵니다.
	}

	public void setScore(int _score, ETileColor _color) {

		int rs = _score;

		string score = _score.ToString();
		// The text color follows the matched tile color through Utility.blockColor.
		label.color = Utility.blockColor(_color);
		label.text = score;
		label.fontSize = 31;
		label.effectStyle = UILabel.Effect.Shadow;
		label.effectDistance = new Vector2(2.0f, 2.3f);
		label.effectColor = new Color(0.0f, 0.0f, 0.0f, 0.78f);

		effectTextType = EEffectTextType.ScaleUpFade;
		// setScore is the only setter here that changes destroyAuto. The others leave whatever
		// value the base holds.
		destroyAuto = false;
	}

	public void setCombo(int _combo, ETileColor _color) {
		string score = _combo.ToString() + " Combo!";
		float fontSize = 15.0f;

		label.color = Utility.blockColor(_color);
		label.text = score;
		label.fontSize = (int)fontSize;

		effectTextType = EEffectTextType.ScaleUp;
	}

	public void setEndingEffect() {

		// Color takes components from 0 to 1, so 255/255 is 1, giving an opaque orange-red.
		float r = 255.0f / 255.0f;
		float g = 0.4f;
		float b = 0.2f;

		Color color = new Color(r, g, b, 255.0f / 255.0f);

		label.color = color;
		label.text = "Stage Complete!";
		label.fontSize = 38;

		effectTextType = EEffectTextType.SlowScaleUp;
	}

	public void setMissEffect() {
		label.color =  new Color(255.0f / 255.0f, 0.4f, 0.4f, 255.0f / 255.0f);
		label.text = "Oops!";
		// ResizeFreely lets the label grow to fit the large 62-point text.
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.fontSize = 62;

		effectTextType = EEffectTextType.ScaleUpFade;
	}

	public string text {
		get { return label.text;}
		set { label.text = value; }
	}

	public int size {
		get { return label.fontSize; }
		set { label.fontSize = value; }
	}

	// -----------------------------------

	void resetValue() {

		label.alpha = 1.0f;
		gameObject.transform.localScale = Vector3.one;
		// effectPosition comes from the base Effect. Restoring it means the ScaleUpFade rise
		// starts from the same point on every replay.
		gameObject.transform.localPosition = effectPosition;
	}

	public override void restartEffect() {

		resetValue();
		base.restartEffect();
	}

	// override
	protected override void effectBegan() {

		// This 0.5s value is kept only when the type matches none of the cases below.
		effectTime = 0.5f;
		switch (effectTextType) {
		case EEffectTextType.ScaleUpFade:
			{
				effectTime = 0.9f;
				
				Vector3 tileSize = GameManager.Instance.GetTileSize();
				// The text rises by 30% of a tile's height while its alpha eases down to 0.4.
				Vector3 pos = effectPosition + new Vector3(0.0f, tileSize.y * 0.3f, 0.0f);
				TweenPosition.Begin(gameObject, effectTime, pos);

				TweenAlpha alpha = TweenAlpha.Begin(gameObject, effectTime, 0.4f);
				alpha.steeperCurves = true;
				alpha.method = UITweener.Method.EaseIn;
			}
			break;
		case EEffectTextType.ScaleUp:
			{
				effectTime = 0.76f;

				Vector3 targetScale = gameObject.transform.localScale * 1.0f;
				TweenScale scale = TweenScale.Begin(gameObject, effectTime - fadeTime, targetScale);
				scale.steeperCurves = true;
				scale.method = UITweener.Method.EaseOut;
				// fastFadeOut takes the finished TweenScale as its argument, which is why an
				// Action<TweenScale> supplies the name.
				scale.callWhenFinished = new System.Action<TweenScale>(fastFadeOut).Method.Name;
				scale.eventReceiver = gameObject;
			}
			break;
		case EEffectTextType.ScaleDown:
			{
				effectTime = 0.7f;

				Vector3 targetScale = gameObject.transform.localScale * 0.8f;
				TweenScale scale = TweenScale.Begin(gameObject, effectTime *0.8f, targetScale);
				scale.method = UITweener.Method.EaseOut;

				TweenAlpha alpha = TweenAlpha.Begin(gameObject, effectTime, 0.5f);
				alpha.method = UITweener.Method.EaseOut;
				alpha.steeperCurves = true;
			}
			break;
		case EEffectTextType.SlowScaleUp:
			{
				effectTime = 1.1f;

				Vector3 targetScale = gameObject.transform.localScale * 1.4f;
				// The text reaches 1.4x size in 20% of the time (0.22s of 1.1s) and then holds
				// until the effect ends.
				TweenScale scale = TweenScale.Begin(gameObject, effectTime * 0.2f, targetScale);
				scale.method = UITweener.Method.EaseIn;
			}
			break;
		}
	}

	void fastFadeOut(TweenScale _scale) {
		// The label is looked up on the tween's own object rather than through the field, and the
		// fade is skipped if there is none.
		GameObject go = _scale.cachedTransform.gameObject;
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) {
			TweenAlpha alpha = TweenAlpha.Begin(label.gameObject, fadeTime - 0.01f, 0.0f);
			alpha.method = UITweener.Method.EaseOut;
		}
	}

	// override
	protected override void endEffect() {

		// Resetting before the base end means a later restartEffect starts from full alpha, unit
		// scale and effectPosition.
		resetValue();
		base.endEffect();
	}
}
