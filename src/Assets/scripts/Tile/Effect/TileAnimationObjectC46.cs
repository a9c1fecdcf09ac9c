using UnityEngine;

/* M1과 M2가 합쳐져서 이루어진 5가지 무늬의 연산자. */
public class TileAnimationObjectC46 : TileAnimationObject
{
    public int thickness;

    private int bombLayer;  // 양옆으로 몇번째 레이어인가.

    int xMaxCount;       // x축으로 제일 멀리 있는 타일까지의 거리
    int yMaxCount;       // y축으로 제일 멀리 있는 타일까지의 거리

    float nextLayerTime;
    protected override void OnEnable()
    {
        base.OnEnable();
        thickness = 0;
    }

    protected override void setTime()
    {
        base.setTime();

        startAnimationTime = 0.1f;
        endAnimationTime = 0.4f;
    }

    protected override void playStartAnimation()
    {
        base.playStartAnimation();
        effectManager.makeCrossEffect(targetTile.transform.localPosition, animatingType);
    }

    protected override void playEachTileAnimation()
    {
        base.playEachTileAnimation();   // 베이스 클래스의 함수를 호출한다.

        // 타일 딕셔너리에 저장된 타일 중 x축,y축으로 가장 거리가 먼 타일이 몇만큼 떨어져 있는지를 계산한다.
        xMaxCount = -1;
        yMaxCount = -1;
        foreach(Tile t in tileDic.Values)
        {
            var x = Mathf.Abs(t.getRow() - targetTile.getRow());
            if(x > xMaxCount)
            {
                xMaxCount = x;
            }
            var y = Mathf.Abs(t.getCol() - targetTile.getCol());
            if (y > yMaxCount)
            {
                yMaxCount = y;
            }
        }
        // 레이어를 0으로 초기화해서 중간부터 에니메이션 시킨다.
        bombLayer = 0;
        nextLayerTime = 0.11f;

        playTileAnimation(targetTile);
        playTileAnimationWithLayer();

    }

    int loopValue
    {
        get
        {
            return bombLayer + thickness;
        }
    }
    void playTileAnimationWithLayer()
    {
        if (bombLayer == 0)
            sound.playSound(EGameSceneSound.ExplosiveShoot);

        // 레이어만큼 범위를 확장해서 애니메이션 시킨다.
        for (int i = loopValue * -1; i <= loopValue; i++)
        {
            for (int j = loopValue * -1; j <= loopValue; j++)
            {
                // 테두리부분만 연출한다.
                if (Mathf.Abs(i) != loopValue && Mathf.Abs(j) != loopValue)
                    continue;

                int row = targetTile.getRow() + j;
                int col = targetTile.getCol() + i;

                Tile t = getTile(row, col);
                if (t != null && t != targetTile)
                    playTileAnimation(t);
            }
        }

        bombLayer = bombLayer + 1;      // 레이어가 증가했으니
        if (loopValue <= xMaxCount || loopValue <= yMaxCount)
            Invoke("playTileAnimationWithLayer", nextLayerTime);  // 다음 레이어 애니메이션.
    }


    protected override void playTileAnimation(Tile t)
    {
        base.playTileAnimation(t);
    }
    protected override void PlayEndAnimation()
    {
        base.PlayEndAnimation();
    }
}
