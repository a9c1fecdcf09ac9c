/*
 * Adds a shield sprite at 1.1 times the tile size on Awake. removeShield fades it to zero over
 * 0.35 s while scaling it to 1.5 times the tile size. When the fade ends, the component destroys
 * itself, and OnDestroy then removes the sprite object.
 */
using UnityEngine;

public class TileBombSheild : MonoBehaviour {

    UISprite shieldSprite;
	// Use this for initialization
    void Awake()
    {
        shieldSprite = NGUITools.AddSprite(this.gameObject, AtlasLoader.Loader.atlas, "obs_110");
        
        Vector3 size = GameManager.Instance.GetTileSize() * 1.1f;
        this.shieldSprite.width = (int)size.x;
        this.shieldSprite.height = (int)size.y;
        this.shieldSprite.depth = 11;
    }
	public void removeShield()
    {
        TweenAlpha alp = TweenAlpha.Begin(shieldSprite.gameObject, 0.35f, 0);
        alp.callWhenFinished = "fadeOutEnded";
        alp.eventReceiver = gameObject;
        TweenScale.Begin(shieldSprite.gameObject, 0.3f, GameManager.Instance.GetTileSize() * 1.5f);
    }

    void fadeOutEnded()
    {
        // Destroys only this component; the sprite object is removed by OnDestroy.
        Destroy(this);
    }
    void OnDestroy()
    {
        Destroy(shieldSprite.gameObject);
    }
    
}
