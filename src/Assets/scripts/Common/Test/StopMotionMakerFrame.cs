/*
 * Wraps one stop-motion sprite created under this object. Awake takes the shared atlas, and
 * spriteName must be set before nameFormat, because the nameFormat setter creates the UISprite and
 * its StopMotionSprite. The frame destroys itself when a non-repeating animation ends.
 */
using UnityEngine;

public class StopMotionMakerFrame : MonoBehaviour {
	private string mNameFormat;
	
	private string currentSpriteName;
	private UIAtlas atlas;
	private UISprite sprite;
	private StopMotionSprite stopMotion;
	
	public GameObject parent {
		set {
			gameObject.transform.parent = value.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
		}
	}
	
	public string nameFormat {
		get {
			return mNameFormat;
		}
		set {
			mNameFormat = value;
			if(atlas == null) {
				CGLog.Error("ATLAS ISN'T LOADED");
			}
			
			sprite = NGUITools.AddSprite(gameObject, atlas, currentSpriteName);
			sprite.transform.localPosition = Vector3.zero;
			
			sprite.MakePixelPerfect();

			sprite.depth = 50;
			stopMotion = sprite.gameObject.AddComponent<StopMotionSprite>();
			stopMotion.nameFormat = mNameFormat;
			// This object becomes the message receiver; it defines the stopMotionBegan,
			// stopMotionPassed and stopMotionEnded handlers.
			stopMotion.messageReceiver = gameObject;
		}
	}
	
	public string spriteName {
		set {
			currentSpriteName = value;
		}
	}
	
	public StopMotionSprite stopMotionComponent {
		get {
			return stopMotion;
		}
	}
	
	void Awake() {
		atlas = AtlasLoader.Loader.atlas;
	}
	
	void stopMotionBegan() {
	}
	
	void stopMotionPassed() {
	}
	
	void stopMotionEnded() {
		//Stop motion end event will be receive
		if(!stopMotion.isRepeat) {
			Destroy(gameObject);
		}
	}
}
