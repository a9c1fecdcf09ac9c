using UnityEngine;

public class TileBombSheild : MonoBehaviour {

    UISprite sheildSprite;
	// Use this for initialization
    void Awake()
    {
        sheildSprite = NGUITools.AddSprite(this.gameObject, AtlasLoader.Loader.atlas, "obs_110");
        
        Vector3 size = GameManager.Instance.GetTileSize() * 1.1f;
        this.sheildSprite.width = (int)size.x;
        this.sheildSprite.height = (int)size.y;
        this.sheildSprite.depth = 11;
    }
	public void removeSheild()
    {
        TweenAlpha alp = TweenAlpha.Begin(sheildSprite.gameObject, 0.35f, 0);
        alp.callWhenFinished = "fadeOutEnded";
        alp.eventReceiver = gameObject;
        TweenScale.Begin(sheildSprite.gameObject, 0.3f, GameManager.Instance.GetTileSize() * 1.5f);
    }

    void fadeOutEnded()
    {
        Destroy(this);
    }
    void OnDestroy()
    {
        Destroy(sheildSprite.gameObject);
    }
    
}
