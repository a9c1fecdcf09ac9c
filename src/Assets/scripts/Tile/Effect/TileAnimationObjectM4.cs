using UnityEngine;


/* M4 연산자의 애니메이션에 관한 에니메이션 제어 스크립트 */
public class TileAnimationObjectM4 : TileAnimationObject
{

    public override void SetDatas(Tile _aimingTile, Tile _targetTile, TileAnimationMaker _parent, TileManager _manager, Vector3 _targetPos, EScoreAddType _scoreType, GameSceneSound _sound)
    {
        base.SetDatas(_aimingTile, _targetTile, _parent, _manager, _targetPos, _scoreType, _sound);
        if (_targetTile != _aimingTile && _targetTile.isTileBombCanShoot() == false && _targetTile.getTileType() == ETileType.Normal)
        {
            _targetTile.ignited = true;
            if (GameManager.Instance.checkCanAchieveMission(_targetTile))
            {
                GameManager.Instance.addAllCheckedMission();
            }
            _targetTile.SetTileType(ETileType.Bomb_M4);
            resetBombOnStart = true;
        }
    }

    /*
     * 이 스크립트가 가지고 있는 시간 관련 변수들을 설정하는 함수 (베이스 클래스의 가상함수)
     */
    protected override void setTime()
    {
        base.setTime();
    }

    // M2처럼 5x5를 날아간다.
    protected override void playEachTileAnimation()
    {
        base.playEachTileAnimation();   // 베이스 클래스의 함수를 호출한다.

        // 각 타일별 에니메이션에 대한 처리. 딕셔너리 정보를 iterate해서 분류한다.
        foreach (Tile t in tileDic.Values)
        {
            playTileAnimation(t);
        }

        sound.playSound(EGameSceneSound.M4Shoot);
    }

    // 특정 타일 하나에 대한 애니메이션 처리.
    protected override void playTileAnimation(Tile t)
    {
        base.playTileAnimation(t);

        if (t == targetTile)
        {
            effectManager.ShowEffect(effectManager.m4CenterEffect, t.transform.localPosition);
        }
        else
        {
            effectManager.makeEffectObj(effectManager.objM4Effect, t.transform.localPosition, effectManager.gameObject); ;
        }
    }
}
