/*
 * Shows a 5x5 grid of aim sprites around a target tile. Awake scales the grid to the tile size and
 * sets sprite depths. aimStart moves the grid onto a cell and hides every sprite. setVisible then
 * shows or hides single cells, and aimEnd fades them all out. Sprites are stored column-major, so
 * list index = col*5 + row relative to a corner two rows and two columns before the aimed cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileAimObject : MonoBehaviour {
    public List<UISprite> aimSpriteList;
    float prevAlpha;
    int originRow;
    int originCol;

    void Awake () {
        // 12 = 2*5 + 2, the middle cell of the column-major 5x5 list, which matches the offset of
        // 2 in aimStart.
        int centerIndex = 12;
        UISprite tailSprite = aimSpriteList[centerIndex];
        if (tailSprite == null) {
            CGLog.Error("CHECK SPRITE LIST");
        } else {
            // Keeps the editor-set alpha so setVisible can restore it after aimStart has set every
            // alpha to 0.
            prevAlpha = tailSprite.alpha;
            Vector3 tileSize = GameManager.Instance.GetTileSize();
            float xRatio = tileSize.x / tailSprite.width;
            float yRatio = tileSize.y / tailSprite.height;
            // Averages both axis ratios and enlarges by 2%. For example, a 80x80 tile with a 78x80
            // sprite gives (1.0256 + 1.0) * 0.5 * 1.02 ≈ 1.033.
            float ratio = (xRatio + yRatio) * 0.5f * 1.02f;
            gameObject.transform.localScale = gameObject.transform.localScale * ratio;
        }

        foreach (UISprite sprite in aimSpriteList) {
            if (sprite != null) {
                sprite.depth = 301;
            }
        }
    }
    public void aimStart (int _row, int _col) {
        gameObject.transform.localPosition = Utility.PositionWithRowNCol(_row, _col);
        // The origin is the window's corner cell, so the aimed cell maps to diff (2,2), which is
        // index 12.
        originRow = _row - 2;
        originCol = _col - 2;

        foreach (UISprite sprite in aimSpriteList) {
            if (sprite != null) {
                sprite.alpha = 0;
            }
        }
    }
    public void setVisible (int _row, int _col, bool _value) {
        int diffRow = _row - originRow;
        int diffCol = _col - originCol;
        if (Mathf.Abs(diffRow) >= 5 || Mathf.Abs(diffCol) >= 5)
            return;

        // For example, origin (3,3) and cell (5,6) give diffRow 2 and diffCol 3, so the index is
        // 3*5 + 2 = 17.
        int index = diffCol * 5 + diffRow;
        if (index < 0 || index >= 25) {
            return;
        }
        UISprite sprite = aimSpriteList[index];
        if (sprite != null) {
            sprite.alpha = _value ? prevAlpha : 0;
        }
    }
    public void aimEnd () {
        foreach (UISprite sprite in aimSpriteList) {
            if (sprite != null) {
                // Fades to 0 over 0.11 s instead of setting alpha to 0 at once.
                TweenAlpha alpha = TweenAlpha.Begin(sprite.gameObject, 0.11f, 0);
                alpha.method = UITweener.Method.EaseIn;
                alpha.steeperCurves = true;
            }
        }
    }
}
