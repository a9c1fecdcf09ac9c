/*
 * Fades two overlay sprites in and out and reports to a receiver object when each sequence is
 * done. appearStart fades both sprites in, pauses for waitTime, then sends "magicStartEnded";
 * disappearStart pauses first, fades both out, then sends "magicFinalEnded". Only the darkness
 * tween signals completion, and both tweens share fadeTime. messageReceiver must be set before
 * either sequence finishes.
 */
using UnityEngine;

public class BossAIAimObject : MonoBehaviour {
	public UISprite darkness;
	public UISprite snowWhite;

	private GameObject mMessageReceiver;
	private float fadeTime;
	private float waitTime;

	public GameObject messageReceiver { set { mMessageReceiver = value; } }

	void Awake () {
		// Scales against a 480-unit reference width, so a 960-wide window gives a factor of 0.5.
		float factor = 480f/Utility.WindowSize.x;
		gameObject.transform.localScale = new Vector3 (factor, factor, 1);

		darkness.alpha = 0f;
		snowWhite.alpha = 0f;

		fadeTime = 0.21f;
		waitTime = 0.44f;
	}

	public void appearStart () {
		// animation
		darkness.alpha = 0f;
		snowWhite.alpha = 0f;
		TweenAlpha aniDarkness = TweenAlpha.Begin (darkness.gameObject, fadeTime, 1);
		aniDarkness.method = UITweener.Method.EaseOut;
		// The tween calls this method by name on eventReceiver once the fade-in completes.
		aniDarkness.callWhenFinished = new System.Action(appearEnd).Method.Name;
		aniDarkness.eventReceiver = this.gameObject;

		TweenAlpha aniSnowWhite = TweenAlpha.Begin (snowWhite.gameObject, fadeTime, 1);
		aniSnowWhite.method = UITweener.Method.EaseOut;
	}

	void appearEnd () {
		Invoke ("sendStartMessage", waitTime);
	}

	void sendStartMessage () {
		mMessageReceiver.SendMessage ("magicStartEnded");
	}

	public void disappearStart () {
		// In this sequence the pause comes before the fade rather than after it.
		Invoke ("disappearEnd", waitTime);
	}

	void disappearEnd () {
		TweenAlpha aniDarkness = TweenAlpha.Begin (darkness.gameObject, fadeTime, 0);
		aniDarkness.method = UITweener.Method.EaseIn;
		aniDarkness.callWhenFinished = new System.Action(sendEndMessage).Method.Name;
		aniDarkness.eventReceiver = this.gameObject;
						
		TweenAlpha aniSnowWhite = TweenAlpha.Begin (snowWhite.gameObject, fadeTime, 0);
		aniSnowWhite.method = UITweener.Method.EaseIn;
	}

	void sendEndMessage () {
		mMessageReceiver.SendMessage ("magicFinalEnded");
	}
}
