/*
 * Plays the check bomb by showing a check effect on the target tile and then scheduling every tile
 * found on the map, one after another, 0.05 seconds apart.
 */
using UnityEngine;

public class TileAnimationObjectCheck : TileAnimationObject
{
    protected override void setTime()
    {
        base.setTime();

        waitingTime = 0.30f;
        startAnimationTime = 0.62f;
    }

    protected override void playStartAnimation()
    {
        base.playStartAnimation();

        effectManager.ShowEffect(effectManager.checkEffect, targetTile.transform.localPosition);

    }
    protected override void playEachTileAnimation()
    {
        base.playEachTileAnimation();   // 베이스 클래스의 함수를 호출한다.

        // 타일 폭탄 ( 작은 체크타일 ) 별개체들을 이터레이션 한다.
        int col = GameManager.mapData.getCol();
        int row = GameManager.mapData.getRow();

        int accTime = 0;
        // Columns run from last to first, and each column flips direction, giving a snake path.
        // Even columns go from row 0 up and odd columns go from the last row down. With 3 columns
        // and 2 rows the order is (0,2), (1,2), (1,1), (0,1), (0,0), (1,0).
        for (int i = col-1; i >= 0; i--)
        {
            bool even = (i % 2) == 0;
            int s = even ? 0 : (row - 1);
            int e = even ? row : -1;
            int p = even ? 1 : -1;
            for (int j = s; j != e; j += p)
            {
                Tile t = getTile(j, i);
                if (t == null) continue;
                float animTime = 0.05f;
                // accTime only counts tiles that exist, so empty cells leave no gaps in the
                // timing. The third tile found plays at 0.15 s.
                float totalTime = animTime * (++accTime);
                this.Invoke("playTileAnimation", t, totalTime);
            }
        }

        sound.playSound(EGameSceneSound.ExplosiveShoot);
    }

    protected override void playTileAnimation(Tile t)
    {
        base.playTileAnimation(t);
    }
}
