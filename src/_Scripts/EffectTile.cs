/*
 * Spawns fragment sprites when the effect begins, moves each outward along evenly spaced
 * directions while shrinking it to a tenth of its scale, and destroys them all when the effect
 * ends. Every sprite made in effectBegan is kept in playingSpriteList so that endEffect can find
 * and remove it before handing over to the base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectTile : Effect {

	List<UISprite> playingSpriteList;
	int spriteCount;
	int colorInt;

	void Awake () {
		playingSpriteList = new List<UISprite>();
		spriteCount = 6;
	}

	// -----------------------------------
	
	// override
	protected override void effectBegan() {

		effectTime = 1.05f * 1.0f;
		
		for (int i=0; i<spriteCount; ++i) {
			UISprite sp = makeOneSprite(i);
			playingSpriteList.Add(sp);
			playAnimation(i, sp);
		}
	}

	UISprite makeOneSprite(int _index) {

		string spriteName = "fragment_" + colorInt.ToString();
		UISprite sp = NGUITools.AddSprite(gameObject, atlas, spriteName);
		int size = Random.Range(35, 60);
		sp.width = size;
		sp.height = size;
		sp.depth = 50;	// 씬상에서 기존 기준보다 높게 잡아줘서 애니메이션 동작할 때 시선을 잡을 수 있도록 합니다. 단 애니메이션 종료 후에는 Destroy시킵니다.

		// Two of the three possible values (1 and 2) make the sprite translucent, so about two
		// thirds of fragments get alpha 0.6.
		int r = Random.Range(0, 3);
		if (r > 0) {
			sp.alpha = 0.6f;
		}
		return sp;
	}

	void playAnimation(int _index, UISprite _sp) {

		// move
		float width = _sp.width;
		// Smaller sprites fly further: a width of 35 gives 120 + 80 = 200, while a width of 59
		// gives about 71.2 + 80 = 151.2.
		float dis = 120.0f * (35.0f / width) + 80.0f;
		
		float offsetDeg = spriteCount > 0 ? (360.0f / spriteCount) : 0.0f;
		// With six sprites the step is 60 degrees, starting at 180: index 0 gets 180 and index 3
		// gets 360, which stays because the check is strict. Index 5 gets 480, which wraps to 120.
		float deg = _index * offsetDeg + 180.0f;
		if (deg > 360.0f) {
			deg -= 360.0f;
		}
		float x = Mathf.Cos(deg * Mathf.PI / 180) * dis;
		float y = Mathf.Sin(deg * Mathf.PI / 180) * dis;
		Vector3 targetPos = new Vector3(x, y, 0.0f);

		_sp.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, deg * (-1.0f)));

		// Both tweens last 0.12 s less than effectTime, which is 0.93 s here.
		TweenPosition.Begin(_sp.gameObject, effectTime - 0.12f, targetPos);

		// scale
		Vector3 targetScale = _sp.transform.localScale * 0.1f;
		TweenScale.Begin(_sp.gameObject, effectTime - 0.12f, targetScale);
	}

	// override
	protected override void endEffect() {

		foreach (UISprite sp in playingSpriteList) {
			GameObject.Destroy(sp.gameObject);
		}
		playingSpriteList.Clear();
		
		base.endEffect();
	}
}
