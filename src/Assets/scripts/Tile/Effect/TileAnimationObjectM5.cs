/*
 * Fires a flying effect from aimingTile to each tile in tileDic that still lists this object, with
 * each launch delayed in proportion to distance. Each arrival plays that tile's animation and
 * sound and moves it from shootingEffectList to effectArrivedTileList. Once only aimingTile is
 * left pending, aimingTile itself is hit 0.05 s later. A coroutine started with the launches makes
 * sure aimingTile is hit and the ending animation is played, even if some arrivals never report
 * back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// M5 연산자의 애니메이션을 제어하는 스크립트.
public class TileAnimationObjectM5 : TileAnimationObject
{
    bool shoot;
    /// <summary>
    /// Launch delay of the tile most recently scheduled in playEachTileAnimation.
    /// </summary>
    float time = 0f;
    /// <summary>
    /// Largest launch delay of the current shot; ForceDestroyTimer waits this long plus one second.
    /// </summary>
    float maxTime = 0f;

    public List<Tile> effectLaunchList = new List<Tile>();    // 발사하는 타일
    public List<Tile> shootingEffectList = new List<Tile>();  // 발사가 끝난 에니메이션이 움직이는 타일
    public List<Tile> effectArrivedTileList = new List<Tile>();   // 에니메이션이 도착한 타일

    /// <summary>
    /// Starts each shot at 0.5 so that it only drops when a tile's launch delay is shorter than
    /// that.
    /// </summary>
    float minTime = 0.5f;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Empties the pending and arrived tile lists so that a re-enabled object does not count
        // tiles from an earlier shot.
        shootingEffectList.Clear();
        effectArrivedTileList.Clear();
    }

    /*
     * 이 스크립트가 가지고 있는 시간 관련 변수들을 설정하는 함수 (베이스 클래스의 가상함수)
     */
    protected override void setTime()
    {
        base.setTime();
        waitingTime = 0.1f;             // 대기 시간
        startAnimationTime = 0.04f;     // 이펙터 날아가는 시간
        afterTileWaitingTime = 0.6f;    // 타일 하나 파괴 후 대기시간 
        resetBombOnStart = false;
    }

    protected override void playEachTileAnimation()
    {
        base.playEachTileAnimation();

        // When every tile has already been played, no flyers are launched and the ending animation
        // runs directly.
        if (playedTileCount >= tileDic.Count)
        {
            playBeforeEndingAnimation();
            return;
        }

        time = 0f;
        maxTime = 0f;
        minTime = 0.5f;

        foreach (Tile targetTile in tileDic.Values)
        {
            if (targetTile.playableAnimationObjectList.Contains(this) == true && targetTile != aimingTile)
            {
                // The delay is 0.0044 s per unit of local distance, so a tile 100 units from the
                // aiming tile launches after 0.44 s.
                time = Vector3.Distance(targetTile.transform.localPosition, aimingTile.transform.localPosition) * 0.0044f;

                maxTime = Mathf.Max(time, maxTime);
                minTime = Mathf.Min(time, minTime);

                System.Action<Tile> act = EffectStart;
                // Schedules EffectStart by method name with the tile and its delay; the tile is
                // marked pending right away, not when its flyer launches.
                this.Invoke(act.Method.Name, targetTile, time);
                shootingEffectList.Add(targetTile);
            }
        }


        if (shootingEffectList.Count > 0)
        {
            // aimingTile is appended last as the final pending entry. MakeArriveEffect treats a
            // count of one as the cue to hit the aiming tile itself.
            shootingEffectList.Add(aimingTile);
        }

        // Fallback path that ends the shot even if some flyers never arrive.
        StartCoroutine(ForceDestroyTimer());
    }
    IEnumerator ForceDestroyTimer()
    {
        yield return new WaitForSeconds(maxTime + 1f);
        // Hits the aiming tile if the arrival chain has not already done so.
        if (effectArrivedTileList.Contains(aimingTile) == false)
            MakeArriveEffect(aimingTile);
        // Forces playedTileCount to the full count so the ending is reached however many tiles
        // were actually played.
        if (playedTileCount <= tileDic.Count)
        {
            playedTileCount = tileDic.Count;
            playBeforeEndingAnimation();
        }
    }


    void EffectStart(Tile targetTile)
    {
        Vector3 fromPos = aimingTile.transform.localPosition;
        Vector3 toPos = targetTile.transform.localPosition;
        // Travel time grows with the square root of distance, so a 100-unit flight takes 10 ×
        // 0.031 = 0.31 s.
        float travelTime = Mathf.Sqrt(Vector3.Distance(fromPos, toPos)) * 0.031f;
        
        TweenPosition t = effectManager.MakeFlyingEffect(effectManager.objM5FlyerEffect, fromPos, toPos, travelTime, FlyingEffectEnded);
        t.method = UITweener.Method.EaseIn;

    }

    void FlyingEffectEnded(TweenPosition _pos)
    {
        var obj = _pos.cachedTransform.gameObject;
        var pos = obj.transform.localPosition;
        // Converts the flyer's landing position back to row and column to find the tile it
        // reached; getTile may yield null, and MakeArriveEffect then ignores it.
        Vector2 origin = Utility.RowNCol(pos);
        Tile _tile = getTile((int)origin.x, (int)origin.y);
        GameObjectPool.Destroy(obj);
        MakeArriveEffect(_tile);
    }

    // 특정 타일 하나에 대한 애니메이션 처리.
    protected override void playTileAnimation(Tile t)
    {
        base.playTileAnimation(t);
        effectManager.ShowEffect(effectManager.m5Effect, t.transform.localPosition);
    }

    protected override void playBeforeEndingAnimation()
    {
        base.playBeforeEndingAnimation();
    }


    void MakeArriveEffect(Tile tile)
    {
        if (tile != null)
        {
            playTileAnimation(tile);
            sound.playSound(EGameSceneSound.M5Shoot);

            // The removal drives the countdown: after the last target is removed, only aimingTile
            // stays in the list.
            if (shootingEffectList.Contains(tile) == true)
            {
                shootingEffectList.Remove(tile);
            }

            effectArrivedTileList.Add(tile);

            // 마지막 것이라면
            if (shootingEffectList.Count == 1)
            {
                // When aimingTile itself arrives, it is removed and the count falls to zero, so
                // this step does not repeat.
                System.Action<Tile> act = MakeArriveEffect;
                this.Invoke(act.Method.Name, aimingTile, 0.05f);
            }

        }
    }

    /// <summary>
    /// Orders tiles by the same distance-based launch delay as playEachTileAnimation, from nearest
    /// to farthest; equal delays compare as 0.
    /// </summary>
    int Compare(Tile a, Tile b)
    {
        var atime = Vector3.Distance(a.transform.localPosition, aimingTile.transform.localPosition) * 0.0044f;
        var btime = Vector3.Distance(b.transform.localPosition, aimingTile.transform.localPosition) * 0.0044f;
        if (atime > btime)
        {
            return 1;
        }
        else if (atime == btime)
        {
            return 0;
        }
        return -1;
    }
}
