/*
 * Plays the big-bomb sweep. It shows one burst effect, then visits the tiles in tileDic one at a
 * time, every 0.05 s. The sweep starts at the highest column and moves to lower columns, snaking
 * up and down the rows. findRow chooses where each column starts for the current direction.
 * tileAnimationZigzag is the self-rescheduling step that advances curRow and curCol.
 */
using UnityEngine;
using System;

public class TileAnimationBigBomb : TileAnimationObject {
    private float nextTileMoveTime;
    private int curRow;
    private int curCol;
    private int direction;
    protected override void setTime() {
        base.setTime();
        endAnimationTime = 0.4f;
        nextTileMoveTime = 0.05f;
    }
    protected override void playStartAnimation() {
        base.playStartAnimation();
        effectManager.ShowBigBombEffect(targetTile.transform.localPosition);
    }
    protected override void playEachTileAnimation() {
        base.playEachTileAnimation();

        curCol = -1;
        foreach (Tile tile in tileDic.Values) {
            // Finds the largest column among the animated tiles, which becomes the starting
            // column. It stays -1 if tileDic is empty.
            if (tile.getCol() > curCol) {
                curCol = tile.getCol();
            }
        }
        // Range(0, 2) yields 0 or 1, so direction is -1 or +1.
        direction = UnityEngine.Random.Range(0, 2) * 2 - 1;
        curRow = findRow(curCol, direction);
        tileAnimationZigzag();
    }
    protected override void playTileAnimation(Tile t) {
        base.playTileAnimation(t);
        effectManager.ShowEffect(effectManager.m3Effect, t.transform.localPosition);
    }

    // *direction(1|-1) is 아래서부터 찾는지 혹은 위서부터 찾는지. 이것 또한 diretion
    private int findRow(int _col, int _direction) {
        int noRowFound = 1000;
        // Direction 1 looks for the smallest row, starting above it at 1000. Direction -1 looks
        // for the largest row, starting at -1. When no tile is in the column, both cases return
        // -1.
        int t = (_direction == -1) ? -1 : noRowFound;

        foreach (Tile tile in tileDic.Values) {
            if (tile.getCol() == _col) {
                if (_direction == 1 && tile.getRow() < t)
                    t = tile.getRow();
                if (_direction == -1 && tile.getRow() > t)
                    t = tile.getRow();
            }
        }
        if (t == noRowFound)
            t = -1;
        return t;
    }
    private void tileAnimationZigzag () {
        Tile tile = getTile(curRow, curCol);
        if (tile != null) {
            playTileAnimation(tile);
            // Steps to the next row in the current direction. The following call checks whether a
            // tile is there.
            curRow += direction;
        } else {
            // The row scan stops at the map edge: the row count when moving up, -1 when moving
            // down.
            int tileMaxCount = (direction > 0) ? GameManager.mapData.getRow() : -1;
            bool isBlocked = false;
            for (int row = curRow; row != tileMaxCount; row += direction) {
                Tile eachTile = getTile(row, curCol);
                if (eachTile != null) {
                    isBlocked = true;
                    curRow = row;
                    break;
                }
            }

            // If the column has no tile left ahead, move one column lower, reverse direction and
            // take that column's start row. Stop once a row is found or the column drops below -1.
            if (isBlocked == false) {
                while(true) {
                    curCol--;
                    direction = direction * -1;
                    curRow = findRow(curCol, direction);
                    if (curRow >= 0)
                        break;
                    if (curCol < -1)
                        break;
                }
            }
        }
        // Reschedules itself by name through Invoke, so each call handles one step of the sweep.
        Invoke("tileAnimationZigzag", nextTileMoveTime);
    }
    protected override void PlayEndAnimation() {
        base.PlayEndAnimation();
    }
}
