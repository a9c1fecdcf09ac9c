/*
 * Draws a frame of corner and edge sprites around the bounding box of the tiles in tileDic. The
 * sprites sit under one child object centered on that box, then play on the tiles bound to this
 * animation. At the end the frame shrinks to nothing and is destroyed. Rows map to the horizontal
 * axis and columns to the vertical one. Each attacked tile also triggers tManager.removeNearTile.
 */
using UnityEngine;
using System;

public class TileAnimationObjectC45 : TileAnimationObject {
    private GameObject square;
    private StEdge edge;
    protected override void setTime () {
        base.setTime();

        waitingTime = 0.15f;
        startAnimationTime = 0.1f;

        // The square parents every frame sprite, so the single scale tween in PlayEndAnimation
        // shrinks the whole frame.
        square = new GameObject("C45_SQUARE");
        square.transform.parent = gameObject.transform;
        square.transform.localScale = new Vector3(1, 1, 1);
        resetBombOnStart = false;
    }
    protected override void playStartAnimation () {
        base.playStartAnimation();
        makeEdgeNCenter();
        makeEffectSprites();
    }
    private void makeEdgeNCenter () {
        edge = new StEdge();
        // These start values are replaced by the first tile. With an empty tileDic, leftRow 10 >
        // rightRow -1 and botCol 10 > topCol -1, so makeEffectSprites draws nothing.
        edge.leftRow = 10;
        edge.rightRow = -1;
        edge.botCol = 10;
        edge.topCol = -1;

        foreach (Tile t in tileDic.Values) {
            int row = t.getRow();
            int col = t.getCol();

            if (row < edge.leftRow)
                edge.leftRow = row;
            if (row > edge.rightRow)
                edge.rightRow = row;
            if (col < edge.botCol)
                edge.botCol = col;
            if (col > edge.topCol)
                edge.topCol = col;
        }
        // For example, rows 2..6 and cols 1..4 give a center of (4, 2.5). The Vector2 overload
        // allows half-cell positions.
        float centerX = (edge.leftRow + edge.rightRow) * 0.5f;
        float centerY = (edge.botCol + edge.topCol) * 0.5f;
        square.transform.localPosition = Utility.PositionWithRowNCol(new Vector2(centerX, centerY));
    }
    private void makeEffectSprites () {
        for (int col = edge.botCol; col <= edge.topCol; col++) {
            for (int row = edge.leftRow; row <= edge.rightRow; row++) {
                makeOneEffectSprite(row, col);
            }
        }
    }
    private void makeOneEffectSprite (int _row, int _col) {
        string spriteName = "coin";
        // Bottom corners are c3 (left) and c4 (right), top corners c1 and c2. Because the bottom
        // check comes first, a one-column-high box gets only bottom pieces.
        if (_col == edge.botCol) {
            if (_row == edge.leftRow) {
                spriteName = "m4_m5_c3";
            } else if (_row == edge.rightRow) {
                spriteName = "m4_m5_c4";
            } else {
                // Edge pieces cycle 1, 2, 3 from the cell after the corner. For example, leftRow +
                // 4 gives index 1 again.
                int index = ((_row - edge.leftRow - 1) % 3) + 1;
                spriteName = "m4_m5_h" + index;
            }
        } else if (_col == edge.topCol) {
            if (_row == edge.leftRow) {
                spriteName = "m4_m5_c1";
            } else if (_row == edge.rightRow) {
                spriteName = "m4_m5_c2";
            } else {
                int index = ((_row - edge.leftRow - 1) % 3) + 1;
                spriteName = "m4_m5_h" + index;
            }
        } else if (_row == edge.leftRow || _row == edge.rightRow) {
            int index = ((_col - edge.botCol - 1) % 3) + 1;
            spriteName = "m4_m5_v" + index;
        } else {
            // Interior cells get no sprite.
            return;
        }
        UISprite sprite = NGUITools.AddSprite(square, atlas, spriteName);
        // Each piece is 4% larger than a tile, and the size is truncated to whole pixels.
        Vector3 size = GameManager.Instance.GetTileSize() * 1.04f;
        sprite.width = (int)size.x;
        sprite.height = (int)size.y;
        Vector3 pos = Utility.PositionWithRowNCol(_row, _col);
        // Subtracts the square's position because the sprite's localPosition is relative to the
        // square.
        pos = pos - square.transform.localPosition;
        sprite.transform.localPosition = pos;
        sprite.depth = 30;
    }
    protected override void playEachTileAnimation () {
        base.playEachTileAnimation();
        foreach (Tile tile in tileDic.Values) {
            // Only tiles whose playableAnimationObjectList contains this object get the tile
            // animation.
            if (tile.playableAnimationObjectList.Contains(this)) {
                playTileAnimation(tile);
            }
        }
        sound.playSound(EGameSceneSound.ExplosiveShoot);
    }
    protected override void playTileAnimation (Tile t) {
        base.playTileAnimation(t);
    }
    protected override void PlayEndAnimation () {
        base.PlayEndAnimation();

        // Shrinks the frame to 0.01 scale over 0.08 s less than endAnimationTime, then calls
        // removeSquare by name.
        TweenScale tc = TweenScale.Begin(square, endAnimationTime - 0.08f, new Vector3(0.01f, 0.01f, 1f));
        tc.method = UITweener.Method.EaseOut;
        tc.callWhenFinished = "removeSquare";
        tc.eventReceiver = this.gameObject;
    }
    protected override void attack (Tile t) {
        base.attack( t);
        // Besides the base attack, tiles near t are removed through tManager.
        tManager.removeNearTile(t);
    }

    private void removeSquare (TweenScale _scale) {
        Destroy(square);
    }
}
