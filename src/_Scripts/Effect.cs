/*
 * playEffect moves the object to a local position and restarts it. restartEffect shows the object,
 * cancels any pending endEffect so a replay gets a full run, and calls effectBegan for subclasses.
 * It then schedules endEffect after effectTime seconds.
 */
using UnityEngine;

// EffectSprite, EffectText, EffectTile 의 기반 class
public class Effect : MonoBehaviour {

	protected UIAtlas atlas;
	protected float effectTime;
	protected bool destroyAuto = true;	// false 면 끝난 뒤 숨겨두고 재사용
	protected Vector3 effectPosition;

	public virtual void setAtlasAndFont(UIAtlas _atlas, UIFont _font) {
		atlas = _atlas;
	}

	public void playEffect(Vector3 _pos) {
		effectPosition = _pos;
		gameObject.transform.localPosition = _pos;
		restartEffect();
	}

	public virtual void restartEffect() {
		gameObject.SetActive(true);
		CancelInvoke("endEffect");
		effectBegan();
		Invoke("endEffect", effectTime);
	}

	protected virtual void effectBegan() {
	}

	protected virtual void endEffect() {
		if (destroyAuto) {
			Destroy(gameObject);
		} else {
			gameObject.SetActive(false);
		}
	}
}
