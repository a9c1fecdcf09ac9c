/*
 * Plays a popup animation while its back aura spins without stopping in Update. introAnimation
 * grows the object from near zero size and fades the text in 0.25 s later. It holds for 1.5 s
 * after the grow tween ends, then shrinks the object back down. Finally it sends
 * shuffleAnimationEnded, with the stored bomb flag, to the receiver.
 */
using UnityEngine;

public class ShuffleAniObject : MonoBehaviour {

	public UISprite backAuraSprite;
	public UISprite frontAuraSprite;
	public UISprite textSprite;
	public bool isItemShuffle;
	
	private float timer;
	
	private GameObject messageReceiver;
	
	private bool bombShuffle;
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		float RPM = 130f;
		// The timer wraps after one full turn, 360/130 ≈ 2.77 s, so the angle stays within 0–360
		// degrees; a timer of 2.8 becomes about 0.03.
		if(timer > 360f / RPM) {
			timer -= 360f / RPM;
		}
		
		float angle = timer * RPM;
		
		backAuraSprite.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
	}
	
	public void introAnimation(GameObject _messageReceiver, bool _bombShuffle) {
		if(isItemShuffle) {
			textSprite.spriteName = "item_shuffle_font";
		}
		else {
			textSprite.spriteName = "shuffle_font";
		}
		textSprite.alpha = 0;
		messageReceiver = _messageReceiver;
		// Starting at 0.005 makes the tween to Vector3.one grow the popup from almost invisible.
		transform.localScale = new Vector3(0.005f, 0.005f, 1);
		TweenScale tw = TweenScale.Begin(this.gameObject, 0.6f, Vector3.one);
		tw.steeperCurves = true;
		tw.method = UITweener.Method.EaseOut;
		// The tween calls introAnimationEnded on this object by name, which starts the 1.5 s hold
		// before the outro.
		tw.callWhenFinished = "introAnimationEnded";
		tw.eventReceiver = this.gameObject;
		GameSceneEffectManager effectManager = GameSceneEffectManager.Instance;
		if (effectManager != null) {
			effectManager.ShowEffect(effectManager.shuffle, gameObject.transform.localPosition, 0);
		}
		bombShuffle = _bombShuffle;
		Invoke("textAppear",0.25f);
	}
	void textAppear(){
		textSprite.alpha = 1;
		textSprite.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		TweenScale tw = TweenScale.Begin(textSprite.gameObject, 0.4f, Vector3.one);
		tw.method = UITweener.Method.EaseInOut;
		tw.steeperCurves = true;
	}
	
	void introAnimationEnded() {
		Invoke("outroAnimation", 1.5f);
	}
	
	void outroAnimation() {
		TweenScale tw = TweenScale.Begin(this.gameObject, 0.6f, new Vector3(0.005f, 0.005f, 1));
		tw.steeperCurves = true;
		tw.method = UITweener.Method.EaseIn;
		tw.callWhenFinished = "outroAnimationEnded";
		tw.eventReceiver = this.gameObject;
	}
	
	void outroAnimationEnded() {
		if(messageReceiver != null) {
			// The bomb flag given to introAnimation is passed back here; nothing is sent if there
			// is no receiver.
			messageReceiver.SendMessage("shuffleAnimationEnded", bombShuffle);
		}
	}

}
