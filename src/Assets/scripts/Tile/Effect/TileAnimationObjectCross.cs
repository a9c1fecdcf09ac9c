using UnityEngine;

// M1과 M2가 합쳐져 나오는 십자 연산자에 대한 애니메이션 제어 스크립트
public class TileAnimationObjectCross : TileAnimationObject
{

    protected override void playEachTileAnimation()
    {
        base.playEachTileAnimation();
    }
}
