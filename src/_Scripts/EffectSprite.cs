/*
 * Shows a one-shot sprite animation. setAtlasAndFont must run first, because it finds the UISprite
 * that every later method uses. setManual or setAfterMatch then picks the sprite image and the
 * animation type, and Awake defaults the type to FadeOut. When the base Effect starts, effectBegan
 * sets effectTime and starts the tweens for that type. endEffect destroys the sprite's GameObject
 * before the base cleanup.
 */
using UnityEngine;

public class EffectSprite : Effect {

	UISprite sprite;
	EEffectSpriteType type;

	void Awake () {
		type = EEffectSpriteType.FadeOut;
	}
	
	// -----------------------------------

	// override
	public override void setAtlasAndFont(UIAtlas _atlas, UIFont _font) {
		base.setAtlasAndFont(_atlas, _font);

		// The sprite is searched for on this object and then its parents, so it may sit on a
		// different GameObject than this component.
		sprite = NGUITools.FindInParents<UISprite>(gameObject);
		sprite.depth = 20;	// 씬상에서 기존 기준보다 높게 잡아줘서 애니메이션 동작할 때 시선을 잡을 수 있도록 합니다. 단 애니메이션 종료 후에는 Destroy시킵니다.
		sprite.atlas = _atlas;
	}

	string getColorString(ETileColor _color) {
		int idx = (int)_color;
		// Values 6 and above become a random index from 0 to 5, so a color of 7 may give "3".
		if ((int)_color >= 6) {
			idx = Random.Range(0, 6);
		}
		return idx.ToString();
	}

	protected override void effectBegan() {
		switch (type) {
		case EEffectSpriteType.FadeOut:
		{
			effectTime = 0.67f;
			TweenAlpha.Begin(gameObject, effectTime +0.05f, 0.0f);
		}
			break;
		case EEffectSpriteType.SlowFadeOut:
			{
				effectTime = 1.85f;
				TweenAlpha.Begin(gameObject, effectTime +0.03f, 0.0f);
			}
			break;
		case EEffectSpriteType.FadeOutAndScale:
		{
			effectTime = 0.87f;
			TweenAlpha.Begin(gameObject, effectTime, 0.0f);
			Vector3 targetScale = gameObject.transform.localScale;
			targetScale.x *= 1.7f;
			targetScale.y *= 1.7f;
			TweenScale.Begin(gameObject, effectTime, targetScale);
		}
			break;
		case EEffectSpriteType.FallDown:
		{
			Vector3 targetPos = gameObject.transform.localPosition;
			// Only y changes, so the distance is purely vertical. For example, falling from y = 0
			// to -400 gives 400 * 0.0021 = 0.84 seconds.
			targetPos.y = -400.0f;

			float distance = Vector3.Distance(gameObject.transform.localPosition, targetPos);
			effectTime = distance * 0.0021f;

			TweenPosition tween = TweenPosition.Begin(gameObject, effectTime, targetPos);
			tween.method = UITweener.Method.EaseIn;
		}
			break;
		case EEffectSpriteType.MoveInAndOut:
		{	
			effectTime = 1.45f;
			
			Vector3 targetPos = new Vector3(0.0f, 450.0f, 0.0f);
			Vector3 originPos = gameObject.transform.localPosition;

			// The object jumps to (0, 450) and tweens back to where it was over 0.5s.
			// moveInAndOutEnded then waits 0.55s, and moveUp returns it to (0, 450) in 0.21s. That
			// totals 1.26s, inside the 1.45s effectTime.
			gameObject.transform.localPosition = targetPos;
			TweenPosition tween = TweenPosition.Begin(gameObject, 0.5f, originPos);

			tween.method = UITweener.Method.EaseOut;
			// NGUI calls the finish handler by name on eventReceiver, so the name is taken from a
			// delegate rather than typed as a string.
			tween.callWhenFinished = new System.Action(moveInAndOutEnded).Method.Name;
			tween.eventReceiver = gameObject;
			
		}
			break;
		case EEffectSpriteType.Stable:
		{
			effectTime = 0.43f;
		}
			break;
		}
	}

	void moveInAndOutEnded() {
		Invoke("moveUp", 0.55f);
	}

	void moveUp() {
		TweenPosition tween = TweenPosition.Begin(gameObject, 0.21f, new Vector3(0.0f, 450.0f, 0.0f));
		tween.method = UITweener.Method.EaseIn;
	}

	// -----------------------------------

	public void setManual(string _src) {
		sprite.spriteName = _src;
		sprite.MakePixelPerfect();

		// The pixel-perfect width and height are multiplied by the tile width divided by the
		// sprite's x scale, then truncated to whole pixels.
		float size = GameManager.Instance.GetTileSize().x / sprite.transform.localScale.x;
		int width = (int)(sprite.width * size);
		int height = (int)(sprite.height * size);
		sprite.width = width;
		sprite.height = height;

		type = EEffectSpriteType.FallDown;
	}

	public void setAfterMatch(EEffectAfterMatchType _type) {
		string name = null;

		switch (_type) {
		case EEffectAfterMatchType.Nice:
			name = "nice";
			break;
		case EEffectAfterMatchType.Hooray:
			name = "hooray";
			break;
		case EEffectAfterMatchType.Welldone:
			name = "well_done";
			break;
		case EEffectAfterMatchType.PartyTime_Ending:
			name = "wicked_party";
			break;
		case EEffectAfterMatchType.Success:
			name = "stage_comlete";
			break;
		case EEffectAfterMatchType.Fail:
			name = "stage_failed";
			break;
		}

		// An after-match type with no case here leaves name null. In that case the sprite and the
		// default FadeOut type stay unchanged.
		if (name == null) {
			return;
		}

		sprite.spriteName = name;
		sprite.MakePixelPerfect();

		Vector3 targetScale = sprite.transform.localScale;
		// The 30% enlargement is applied after MakePixelPerfect, on the sprite's own transform.
		targetScale *= 1.3f;
		sprite.transform.localScale = targetScale;

		type = EEffectSpriteType.MoveInAndOut;
	}
	// -----------------------------------

	// override
	protected override void endEffect() {
		// The sprite can live on a parent object, so its GameObject is destroyed explicitly before
		// the base Effect ends.
		GameObject.Destroy(sprite.gameObject);
		base.endEffect();
	}
}
