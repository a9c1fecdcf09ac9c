using UnityEngine;

// M6 에니메이션을 제어하는 스크립트
public class TileAnimationObjectM6 : TileAnimationObject
{
    private UISprite effectSprite;
    protected override void setTime()
    {
        base.setTime();
        waitingTime = 0.24f;            // 대기 시간
        startAnimationTime = 0.06f;     // 이펙터 날아가는 시간
    }

    protected override void playStartAnimation()
    {
        base.playStartAnimation();

        ParticleSystem p = effectManager.ShowEffect(effectManager.m6Effect, targetTile.transform.localPosition, false);
        // Scaling by WindowScaleFactor makes the effect size follow the screen scale.
        p.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f) * Utility.WindowScaleFactor;
        p.Play();

    }

    protected override void playEachTileAnimation()
    {
        base.playEachTileAnimation();   // 베이스 클래스의 함수를 호출한다.

        // 각 타일별 에니메이션에 대한 처리. 딕셔너리 정보를 iterate해서 분류한다.
        foreach (Tile t in tileDic.Values)
        {
            playTileAnimation(t);
        }

        // A protected target plays a different shot sound from an unprotected one.
        if (targetTile.isProtected)
            sound.playSound(EGameSceneSound.M6Shoot_1st);
        else
            sound.playSound(EGameSceneSound.M6Shoot_2nd);
    }

    // 특정 타일 하나에 대한 애니메이션 처리.
    protected override void playTileAnimation(Tile t)
    {
        base.playTileAnimation(t);
        ParticleSystem p = effectManager.m6Effect;
        // Only the target tile gets the centre effect; every other tile gets m6Effect.
        if ( t == targetTile)
        {
            p = effectManager.m6CenterEffect;
        }

        effectManager.ShowEffect( p, t.transform.localPosition );
    }

    private void fadeOutEnded(TweenAlpha _alpha)
    {
        Destroy(_alpha.gameObject);
    }
}
