/*
 * Builds on-screen text and sprite effects as NGUI widgets under this object, using the atlas and
 * font that AtlasLoader holds. Each effect is started through Effect.playEffect. Score texts are
 * kept in a dictionary under a "row,col" key and restarted in place, while banner and manual
 * sprites are new objects on every call. Instance searches the scene for an EffectManager the
 * first time it is used, and again whenever the cached one is null.
 */
using UnityEngine;
using System.Collections.Generic;

// 점수, 콤보 배너 같은 게임 씬의 글자/스프라이트 이펙트를 만든다. 타일 보드와 같은 좌표계에 둔다.
public class EffectManager : MonoBehaviour {

	private static EffectManager singleton = null;
	public static EffectManager Instance {
		get {
			if (singleton == null) {
				singleton = FindObjectOfType(typeof(EffectManager)) as EffectManager;
			}
			return singleton;
		}
	}

	Dictionary<string, EffectText> scoreEffectDic = new Dictionary<string, EffectText>();

	UIAtlas atlas { get { return AtlasLoader.Loader.atlas; } }
	UIFont font { get { return AtlasLoader.Loader.forText; } }

	// 칸마다 점수 글자 하나를 두고 다시 쓴다
	public void playCachedScoreEffect(int _score, ETileColor _color, int _row, int _col) {
		string key = _row + "," + _col;
		EffectText effect = null;
		scoreEffectDic.TryGetValue(key, out effect);
		// A cached effect that Unity has destroyed also compares equal to null, so a new label is
		// built for that cell and replaces the entry.
		if (effect == null) {
			UILabel label = NGUITools.AddWidget<UILabel>(gameObject);
			effect = label.gameObject.AddComponent<EffectText>();
			effect.setAtlasAndFont(atlas, font);
			scoreEffectDic[key] = effect;
		}
		effect.setScore(_score, _color);
		effect.playEffect(Utility.PositionWithRowNCol(_row, _col));
	}

	public void playAfterMatchAnimation(EEffectAfterMatchType _type) {
		EffectSprite effect = makeEffectSprite();
		effect.setAfterMatch(_type);
		effect.playEffect(Vector3.zero);
	}

	public void playManualEffect(Vector3 _pos, string _src) {
		EffectSprite effect = makeEffectSprite();
		effect.setManual(_src);
		effect.playEffect(_pos);
	}

	EffectSprite makeEffectSprite() {
		UISprite sp = NGUITools.AddSprite(gameObject, atlas, string.Empty);
		EffectSprite effect = sp.gameObject.AddComponent<EffectSprite>();
		effect.setAtlasAndFont(atlas, font);
		return effect;
	}
}
