/*
 * Runs a map button whose presses come from outside callers rather than from the UI button system.
 * pushDown hit-tests a touch position and starts the press animation. pushUp then fires OnClick if
 * that press landed, and pushCancel drops the press. Subclasses are expected to override OnClick,
 * and may override initButtonAndSetAreaSprite, which Start runs to enable the button.
 */
using UnityEngine;

public class MapButtonWithoutUIButton : MonoBehaviour {
	bool isPushedDown = false;
	
	bool mIsEnabled;
	public bool isEnabled {
		get {
			return mIsEnabled;
		}
		set {
			mIsEnabled = value;
		}
	}
	
	UIButtonAnimationSH scaleAnimator;
	
	void Awake() {
		scaleAnimator = gameObject.GetComponent<UIButtonAnimationSH>();	
	}
	
	void Start() {
		initButtonAndSetAreaSprite();
	}
	
	protected virtual void initButtonAndSetAreaSprite() {
		mIsEnabled = true;
		
	}
	
	protected bool isTouched(Vector3 _pos, float _scale) {
		if (!gameObject.activeSelf) {
			return false;
		}
		
		// The touch must fall strictly inside the area sprite's box around the scaled local
		// position, widened by 13 units times the scale on every side. For example, at scale 1 a
		// sprite 100 wide accepts x within 63 of its center.
		float extSize = 13.0f * _scale;
		Vector3 tempPos = gameObject.transform.localPosition * _scale;
		float width = areaSprite.width * _scale + 0;
		float height = areaSprite.height * _scale + 0;
		
		if (_pos.x > (tempPos.x - (width * 0.5f + extSize)) && _pos.x < (tempPos.x + (width * 0.5f + extSize))
			&& _pos.y > (tempPos.y - (height * 0.5f + extSize)) && _pos.y < (tempPos.y + (height * 0.5f + extSize))) {
			return true;
		}
		
		return false;	
	}
	
	public UISprite areaSprite;
	
	public virtual bool pushDown(Vector3 _pos, float _scale) {
		if (mIsEnabled && isTouched(_pos, _scale)) {
			isPushedDown = true;
			
			if (scaleAnimator != null) {
				scaleAnimator.OnPress(true);
			}
		}
		else {
			isPushedDown = false;	
		}
		
		return isPushedDown;
	}
	
	/// <summary>
	/// A click fires only if the last pushDown landed on the enabled button. The pressed state and
	/// animation are reset either way.
	/// </summary>
	public virtual void pushUp() {
		if (isPushedDown) OnClick();
		pushCancel();
	}
	
	public virtual void pushCancel() {
		if (scaleAnimator != null) {
			scaleAnimator.OnPress(false);
		}
		
		isPushedDown = false;
	}
	
	protected virtual void OnClick() {
		CGLog.Error("Use Without Overriding");
	}
	
}
