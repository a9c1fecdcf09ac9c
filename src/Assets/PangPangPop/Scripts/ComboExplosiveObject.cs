/*
 * Marks a combo explosive slot. The slot sprite stays invisible until a flying sprite tweens into
 * it, and comboEnd hides it again. HasComboExplosive decides whether the slot is filled only from
 * that sprite's alpha being above zero.
 */
using UnityEngine;

public class ComboExplosiveObject : MonoBehaviour 
{
	public UISprite explosiveSprite = null;
    
	// Use this for initialization
	void Start () 
	{
		explosiveSprite.alpha = 0f;
	}

    #region public functions
    public bool HasComboExplosive { get { 
                if (explosiveSprite.alpha > 0f)
                    return true;
                return false;
            } }
    
    public void flyExplosiveAnimation(ETileType _type, UISprite _expAniSprite)
    {
        // The target is the slot sprite's offset plus this object's own position, so the flying
        // sprite is expected to sit in the same parent space as this object.
        Vector3 destPos = this.explosiveSprite.transform.localPosition + this.gameObject.transform.localPosition;
        float animationTimeSec = 0.55f;
        TweenPosition tp = TweenPosition.Begin(_expAniSprite.gameObject, animationTimeSec, destPos);
        tp.steeperCurves = true;
        tp.method = UITweener.Method.EaseOut;
        // The tween calls its finish handler by method name on eventReceiver. Taking the name from
        // a delegate keeps it in step with the real method name.
        tp.callWhenFinished = new System.Action<TweenPosition>(this.flyExplosiveEnded).Method.Name;
        tp.eventReceiver = this.gameObject;
        
        TweenSize ts = TweenSize.Begin(_expAniSprite, animationTimeSec, explosiveSprite.width, explosiveSprite.height);
        ts.method = tp.method;
        ts.steeperCurves = tp.steeperCurves;
        
        _expAniSprite.depth = explosiveSprite.depth;
    }
    #endregion
    
    #region functions called by TweenPosition ON FINISHED events
    private void flyExplosiveEnded(TweenPosition _pos)
    {
        UISprite expAniSprite = _pos.cachedTransform.gameObject.GetComponent<UISprite>();
        if (expAniSprite != null)
        {
            // swap sprites
            string tempStr = expAniSprite.spriteName;
            // The slot takes the flying sprite's image and becomes visible, and then the flying
            // object is destroyed.
            expAniSprite.spriteName = explosiveSprite.spriteName;
            explosiveSprite.spriteName = tempStr;
            explosiveSprite.alpha = 1f;
            
            Destroy(expAniSprite.gameObject);
        }
    }
    #endregion
    
    public void comboEnd()
    {
        this.explosiveSprite.alpha = 0f;
    }
}
