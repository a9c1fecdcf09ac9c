/*
 * Creates a sprite with a StopMotionSprite on Awake. startAnimation sizes it to the tile and loops
 * six frames at 0.17 s each, picking the frame name by tile color. OnDestroy removes the sprite
 * object.
 */
using UnityEngine;

public class TileDecayAnimation : MonoBehaviour
{
    private StopMotionSprite stopMotion;

    void Awake()
    {
        UISprite sprite = NGUITools.AddSprite(this.gameObject, AtlasLoader.Loader.atlas, "worm_0");
        sprite.MakePixelPerfect();
        sprite.depth = 10;
        stopMotion = sprite.gameObject.AddComponent<StopMotionSprite>();
    }

    public void startAnimation(ETileColor _color)
    {
        Vector3 tileSize = GameManager.Instance.GetTileSize();
        stopMotion.forceWidth = (int)tileSize.x;
        stopMotion.forceHeight = (int)tileSize.y;
        stopMotion.frameCount = 6;
        stopMotion.frameTime = 0.17f;
        stopMotion.isRepeat = true;
        // Tiles with no color use the "worm_block_0" name format; every colored tile shares the
        // "worm" format.
        stopMotion.nameFormat = _color == ETileColor.ETileColorNone ? "worm_block_0" : "worm";
        stopMotion.startAnimation();
    }

    void OnDestroy()
    {
        Destroy(stopMotion.gameObject);
    }

}
