/*
 * Runs the decay effect. Flyers travel from the target tile's position to each tile claimed by
 * this object that has not dropped yet, and every landing switches that tile to its decay sprites.
 * The target tile decays last, without a flyer. Once every started flight has landed, the decayed
 * tiles tween down off screen and the ending animation follows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 웜홀 아이템이 발동될 때 사용되는 에니메이션
public class TileAnimationObjectDecay : TileAnimationObject
{

    Vector3 effectStartPos; // 에니메이션의 시작 위치


    /// <summary>
    /// playingList grows when a flight starts and endList grows when one lands, and
    /// CheckDecayAnimationEnd waits for both counts to match. dropList holds each decayed tile
    /// once, so they can fall in PlayEndAnimation.
    /// </summary>
    public List<Tile> playingList = new List<Tile>();
    public List<Tile> endList = new List<Tile>();
    public List<Tile> dropList = new List<Tile>();

    protected override void OnEnable()
    {
        base.OnEnable();
        playingList.Clear();
        endList.Clear();
        dropList.Clear();
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        dropList.Clear();
    }

    // 이 스크립트가 가지고 있는 시간 관련 변수들을 설정하는 함수 (베이스 클래스의 가상함수)
    protected override void setTime()
    {
        base.setTime();
        decayed = true;
        waitingTime = 0.0f;           // 타일 별로 에니메이션을 실행시키기 전 대기 시간
        startAnimationTime = 0.0f;    // 가운데 타일의 에니메이션 실행시간
        afterTileWaitingTime = 0.5f;  // 각 타일별 에니메이션이 끝난 뒤 다음 이펙트를 실행하기 전 대기시간
        endAnimationTime = 0.3f;      // 마지막 타일 에니메이션 시간
        // This position is the origin for every flyer and the reference for each tile's start
        // delay.
        effectStartPos = targetTile.transform.localPosition;
        if (sourceTileType == ETileType.Bomb_M5)
        {
            resetBombOnStart = false;
        }
    }
    protected override void playEachTileAnimation()
    {
        base.playEachTileAnimation();   // 베이스 클래스의 함수를 호출한다.
        var longestTime = 0.0f;
        var t = FlyEffectStart;
        // Other sources register the aiming tile here, so it passes the filter below and gets its
        // own flyer.
        if (sourceTileType != ETileType.Bomb_M4 && sourceTileType != ETileType.Bomb_M6) {
            aimingTile.AddAnimationObjList(this);
            AddTile(aimingTile);
        }
        
        foreach (var tile in tileDic.Values)
        {
            // Skips tiles not claimed by this object, tiles already dropped, and the target, which
            // is scheduled separately below.
            if (!(tile.playableAnimationObjectList.Contains(this) == true && tile != targetTile && tile.dropped == false))
                continue;

            // The delay grows with distance, so a tile 250 units away starts 0.6 s later.
            float t0 = (Vector3.Distance(tile.transform.localPosition, effectStartPos)) * 0.0024f;
            longestTime = Mathf.Max(t0, longestTime);
            this.Invoke(t.Method.Name, tile, t0);
        }
        // The target always goes 0.3 s after the latest flyer start.
        this.Invoke(t.Method.Name, targetTile, longestTime + 0.3f);
        StartCoroutine(CheckDecayAnimationEnd());
    }

    IEnumerator CheckDecayAnimationEnd()
    {
        // Waits until at least one flight has started, since two empty lists would otherwise count
        // as finished right away.
        while (playingList.Count == 0)
        {
            yield return null;
        }

        while (playingList.Count != endList.Count)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        PlayEndAnimation();
    }
    void FlyEffectStart(Tile _tile)
    {
        var fromPos = this.effectStartPos;
        var toPos = _tile.transform.localPosition;
        // Flight time grows with the square root of distance, so 100 units takes 0.7 s.
        var time = Mathf.Sqrt(Vector3.Distance(fromPos, toPos)) * 0.07f;
        playingList.Add(_tile);
        
        if (_tile != targetTile) {
            TweenPosition t = effectManager.MakeFlyingEffect(effectManager.decayBlackFlyer.gameObject, fromPos, toPos, time, FlyingEffectEnded);
            t.method = UITweener.Method.EaseIn;
        }
        else {
            playDecayTileAnimation(_tile);
        }
    }
    void FlyingEffectEnded(TweenPosition _pos)
    {
        var obj = _pos.cachedTransform.gameObject;
        var pos = obj.transform.localPosition;
        // The tile is found again from the flyer's end position, converted to row and column.
        Vector2 origin = Utility.RowNCol(pos);
        Tile _tile = getTile((int)origin.x, (int)origin.y);
        playDecayTileAnimation(_tile);
        GameObjectPool.Destroy(obj);
    }

    void playDecayTileAnimation(Tile _tile)
    {
        if (_tile != null)
        {
            SoundManager.playGameSceneSound(EGameSceneSound.DecayEffect);
            // Only some tiles get the decay sprites and drop, but every non-null tile still gets
            // playTileAnimation.
            if (_tile.getTileType() == ETileType.Normal)
            {
                ShowAnimation(_tile);
            }
            else if (_tile == aimingTile && aimingTile == targetTile && _tile.animationActivated == false)
            {
                ShowAnimation(_tile);
            }
            else if (sourceTileType == ETileType.Bomb_M5 && aimingTile == _tile)
            {
                ShowAnimation(_tile);
            }
            playTileAnimation(_tile);
        }
        // This is added even for a null tile, so endList can still catch up with playingList.
        endList.Add(_tile);
    }

    void ShowAnimation(Tile _tile)
    {
        if (_tile.decayed == true)
        {
            effectManager.ShowEffect(effectManager.decayArea, _tile.transform.localPosition);
        }
        StartCoroutine(DecayAnimation(_tile));
        if (!dropList.Contains(_tile))
        {
            dropList.Add(_tile);
            // Marking the tile as dropped keeps later passes from picking it up again.
            _tile.dropped = true;
        }
    }

    IEnumerator DecayAnimation(Tile _tile)
    {
        string src = TileSprite.GetTileSpriteName(_tile.getTileColor(), ETileType.Normal, false, false);
        src = src + "_decay";
        _tile.tSprite.spriteName = src;
        yield return new WaitForSeconds(0.3f);
        src = src + "_1";
        _tile.tSprite.spriteName = src;
    }

    // 마지막 타일 애니메이션 재생을 시작하는 함수.
    protected override void PlayEndAnimation()
    {

        foreach(Tile t in dropList)
        {
            fallDownTile(t);
        }
        base.PlayEndAnimation();
        this.Invoke("playBeforeEndingAnimation", 1.0f);
    }

    float fallDownTile(Tile _t)
    {
        // Tiles with a nonzero DwarfID or that are ignited stay in place. Others fall straight
        // down to y = -450, so from y = 150 the fall takes 600 × 0.0016 = 0.96 s.
        if (_t.DwarfID != 0 || _t.ignited)
        {
            return 0.0f;
        }
        Vector3 pos = _t.transform.localPosition;
        pos.y = -450f;
        float time = (Vector3.Distance(_t.transform.localPosition, pos)) * 0.0016f;
        TweenPosition t = TweenPosition.Begin(_t.gameObject, time, pos);
        t.method = UITweener.Method.EaseIn;
        return time;
    }
}
