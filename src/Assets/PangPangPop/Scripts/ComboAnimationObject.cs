/*
 * Slides a combo banner down from 300 units above its resting spot, then shows the sprite for the
 * tile type that set it off and fades in an aura; animationEnd slides it back up. animationStart
 * and animationEnd are called from outside. The tween finish callbacks chain moveDownEnded after
 * the slide-in, and isMoving lets a repeated start skip the slide.
 */
using UnityEngine;

public class ComboAnimationObject : MonoBehaviour 
{
	public UISprite explosiveSprite = null;
	public UISprite comboSprite = null;
	public UISprite auraSprite = null;
	public UISprite explosiveBGSprite = null;
    private Vector3 showPosition;
    private Vector3 hidePosition;
    private ETileType explosiveType;
    private bool isMoving = false;
    
	// Use this for initialization
	void Start () 
	{
        // The position set in the editor becomes the on-screen spot, and the object is parked 300
        // units higher, so the tweens only have real targets once Start has run.
        showPosition = this.gameObject.transform.localPosition;
        hidePosition = showPosition;
        hidePosition.y += 300f;
        this.gameObject.transform.localPosition = hidePosition;
        
        explosiveSprite.alpha = 0f;
	}
	
    public void animationStart(ETileType _explosiveType, int _phaseCount)
    {
        this.explosiveType = _explosiveType;
        
        // The text shows one less than the phase count, e.g. a _phaseCount of 3 selects the sprite
        // "2_combo_text".
        comboSprite.spriteName = (_phaseCount -1).ToString() + "_combo_text";
        auraSprite.alpha = 0f;
        
        string msg = (_phaseCount -1).ToString() + " Combo!";
        
        // already animation is started, call moving down fuction right now.
        if (this.isMoving)
        {
            // While the banner is still down, the slide is skipped and the tile sprite and aura
            // fade are refreshed at once; because the aura alpha was reset to 0 above, the fade
            // plays again.
            this.moveDownEnded();
            return;
        }
        
        this.isMoving = true;
        TweenPosition tp = TweenPosition.Begin(this.gameObject, 0.61f, showPosition);
        tp.steeperCurves = true;
        tp.method = UITweener.Method.EaseOut;
        tp.eventReceiver = this.gameObject;
        // NGUI calls the finish handler by name on eventReceiver, so the name is taken from the
        // method itself.
        tp.callWhenFinished = new System.Action(this.moveDownEnded).Method.Name;
    }
    
    private void moveDownEnded()
    {
        explosiveSprite.spriteName = TileSprite.GetTileSpriteName(explosiveType);
        explosiveSprite.alpha = 1f;
        
        TweenAlpha ta = TweenAlpha.Begin(auraSprite.gameObject, 0.54f, 1f);
        ta.callWhenFinished = new System.Action(this.showAuraEnded).Method.Name;
        ta.eventReceiver = this.gameObject;
    }
    
    private void showAuraEnded()
    {
    }
    
    public void animationEnd()
    {
        // Clearing isMoving here makes the next animationStart run the full slide-in again.
        this.isMoving = false;
        explosiveSprite.alpha = 0f;
        
        TweenPosition tp = TweenPosition.Begin(this.gameObject, 0.24f, hidePosition);
        tp.method = UITweener.Method.EaseIn;
        tp.eventReceiver = this.gameObject;
        tp.callWhenFinished = new System.Action(this.comboAnimationEnded).Method.Name;
    }
    
    private void comboAnimationEnded()
    {
    }
    
    /// <summary>
    /// Adds the two local positions, which gives the explosive sprite's spot in this object's
    /// parent space when the sprite is a direct, unscaled child.
    /// </summary>
    public Vector3 explosivePosition { get { return this.explosiveSprite.transform.localPosition + this.gameObject.transform.localPosition; } }
}
