/*
 * Gives its object an endlessly pulsing aura sprite. Awake builds the sprite small and faint.
 * auraFadeIn and auraFadeOut then call each other through the alpha tween's finish callback, so
 * the aura brightens and grows, then fades and shrinks, in half-second steps.
 */
using UnityEngine;

public class TilePurchased : MonoBehaviour {

	UISprite auraSprite;
	float effectTime;
	int biggerWidth;
	int smallerWidth;
	int biggerHeight;
	int smallerHeight;
	
	float fadeOutAlpha;

	void Awake () {
		effectTime = 0.5f;
		fadeOutAlpha = 0.3f;
	
		UIAtlas atlas = AtlasLoader.Loader.atlas;
		auraSprite = NGUITools.AddSprite(gameObject, atlas, "item_buy_effect");
		auraSprite.MakePixelPerfect();
		auraSprite.alpha = fadeOutAlpha;
		auraSprite.depth = 8;
		
		biggerWidth = (int)(auraSprite.width * 1.2f);
		biggerHeight = (int)(auraSprite.height * 1.2f);
		// The small size is 60% of the enlarged size. For example, a 100-pixel sprite gives a
		// large size of 120 and a small size of (int)(120*0.6) = 72.
		smallerWidth = (int)(biggerWidth * 0.6f);
		smallerHeight = (int)(biggerHeight * 0.6f);
		
		auraSprite.width = smallerWidth;
		auraSprite.height = smallerHeight;
		
		auraFadeIn();
	}
	
	void auraFadeIn(){
		TweenAlpha ta = TweenAlpha.Begin(auraSprite.gameObject, effectTime, 1f);
		// Only the alpha tween triggers the switch to the other method. The size tween uses the
		// same duration, so the two stay in step.
		ta.callWhenFinished = "auraFadeOut";
		ta.eventReceiver = gameObject;
		
		TweenSize ts = TweenSize.Begin(auraSprite, effectTime, biggerWidth, biggerHeight);
		ts.method = UITweener.Method.EaseIn;
		ts.steeperCurves = true;
	}
	
	void auraFadeOut(){
		TweenAlpha ta = TweenAlpha.Begin(auraSprite.gameObject, effectTime, fadeOutAlpha);
		ta.callWhenFinished = "auraFadeIn";
		ta.eventReceiver = gameObject;
		
		TweenSize ts = TweenSize.Begin(auraSprite, effectTime, smallerWidth, smallerHeight);
		ts.method = UITweener.Method.EaseOut;
		ts.steeperCurves = true;
	}
	
	void OnDestroy(){
		Destroy(auraSprite.gameObject);
	}
}
