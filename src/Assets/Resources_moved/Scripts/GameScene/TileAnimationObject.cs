/*
 * Runs one timed tile-clearing animation on the game board and reports back to the parent
 * TileAnimationMaker when it finishes. SetDatas registers tiles in tileDic and starts a chain of
 * delayed steps through Invoke: playStartAnimation, then playEachTileAnimation, then
 * playBeforeEndingAnimation, PlayEndAnimation and finally EndAnimation. playTileAnimation handles
 * one tile at a time and raises playedTileCount. Once that count reaches tileDic.Count while the
 * game is Animating, it starts the ending steps. OnEnable resets the per-run state so the object
 * can run again after being enabled, and OnDisable cancels pending steps.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class TileAnimationObject : MonoBehaviour {
    [SerializeField]
    protected EAnimatingType animatingType;
    protected UIAtlas atlas;
    protected EScoreAddType scoreType;
    protected TileAnimationMaker parentManager;
    protected TileManager tManager;
    protected GameSceneEffectManager effectManager;
    protected MirrorManager mirrorManager;
    protected TimeBombManager timeBombManager;
    protected BossBattleManager bossManager;
    protected GameSceneTargetManager targetManager;
    private Vector3 targetPosition;
    protected float waitingTime;
    protected float startAnimationTime;
    protected float afterTileWaitingTime;
    protected float endAnimationTime;

    [SerializeField]
    protected int playedTileCount;

    public Tile aimingTile;
    public Tile targetTile;
    /// <summary>
    /// Keyed by the "row,col" string from tileKey, so adding the same cell twice is ignored.
    /// </summary>
    public Dictionary<string, Tile> tileDic;
    public List<Tile> showingListForDebug;
    public ETileType sourceTileType;

    protected GameSceneSound sound;

    /// <summary>
    /// When true, the aiming tile is reset to Normal at the start of the animation. When false
    /// (setTime sets it false if aiming equals target), the reset happens in EndAnimation instead.
    /// </summary>
    protected bool resetBombOnStart;
    protected int mDamage;
    /// <summary>
    /// Guards EndAnimation so the parent is notified only once per run.
    /// </summary>
    protected bool isEnded;

    public bool decayed { get; set; }

    public EAnimatingType AnimatingType {
        // Write-only; subclasses and callers choose the type, which selects the point color in
        // playEachTileAnimation.
        set { animatingType = value; }
    }
    /// <summary>
    /// Caches scene managers once for the object's lifetime. Fields that change per run are reset
    /// again in OnEnable, which Unity calls after Awake.
    /// </summary>
    void Awake () {
        atlas = AtlasLoader.Loader.atlas;
        tileDic = new Dictionary<string, Tile>();
        showingListForDebug = new List<Tile>();
        mirrorManager = FindObjectOfType(typeof(MirrorManager)) as MirrorManager;
        timeBombManager = FindObjectOfType(typeof(TimeBombManager)) as TimeBombManager;
        bossManager = FindObjectOfType(typeof(BossBattleManager)) as BossBattleManager;
        effectManager = FindObjectOfType(typeof(GameSceneEffectManager)) as GameSceneEffectManager;
        targetManager = GameSceneTargetManager.Instance;

        mDamage = 1;
        isEnded = false;
        resetBombOnStart = true;
    }

    protected virtual void OnEnable () {
        tileDic.Clear();
        showingListForDebug.Clear();
        mDamage = 1;
        isEnded = false;
        resetBombOnStart = true;
        playedTileCount = 0;
        aimingTile = null;
        targetTile = null;
    }

    protected virtual void OnDisable () {
        // Without this, a step still pending from Invoke could fire later and notify the parent
        // after the object was disabled.
        CancelInvoke();
        StopAllCoroutines();
    }


    public virtual void SetDatas (Tile _aimingTile, Tile _targetTile, TileAnimationMaker _parent, TileManager _manager,
                                  Vector3 _targetPos, EScoreAddType _scoreType, GameSceneSound _sound) {
        aimingTile = _aimingTile;
        targetTile = _targetTile;
        scoreType = _scoreType;
        sound = _sound;

        targetPosition = _targetPos;

        parentManager = _parent;
        tManager = _manager;

        // M4, M6 and Decay objects register the aiming tile only when it is also the target; every
        // other type always registers it.
        if (this is TileAnimationObjectM4 || this is TileAnimationObjectM6 || this is TileAnimationObjectDecay) {
            if (_aimingTile == _targetTile) {
                aimingTile.AddAnimationObjList(this);
                AddTile(aimingTile);
            }
        } else {
            aimingTile.AddAnimationObjList(this);
            AddTile(aimingTile);
        }

        // setTime must run after aimingTile and targetTile are set, because it compares them to
        // decide resetBombOnStart.
        setTime();
        if (waitingTime >= 0.1f) {
            // Invoke takes a method name; the Action only supplies that name. With the default
            // waitingTime of 0.1, the check passes and the start step is delayed by 0.1s.
            Invoke(new Action(playStartAnimation).Method.Name, waitingTime);
        } else {
            playStartAnimation();
        }
    }

    public void AddTile (Tile tile) {
        ETileType aimingType = tile.getTileType();

        string key = tileKey(tile.getRow(), tile.getCol());
        if (tileDic.ContainsKey(key) == false) {
            // Example: a tile whose playableAnimationObjectList lacks this object is counted now.
            // playTileAnimation counts only tiles that do list this object, so each tile is
            // counted once either way.
            if (tile.playableAnimationObjectList.Contains(this) == false) {
                playedTileCount++;
            }
            tileDic.Add(key, tile);
            showingListForDebug.Add(tile);
        }
    }

    public bool isTileContained(Tile _t) {
        return tileDic.ContainsValue(_t);
    }

    protected virtual void setTime () {
        waitingTime = 0.1f;
        startAnimationTime = 0.3f;
        afterTileWaitingTime = 0.08f;
        endAnimationTime = 0.15f;
        decayed = false;
        // With aiming equal to target, the Normal reset moves to EndAnimation.
        if (aimingTile == targetTile)
            resetBombOnStart = false;
    }

    protected virtual void playStartAnimation () {
        CGLog.Normal("playStartAnimation");
        if (resetBombOnStart) {
            setTileToNormal();
        }

        if (aimingTile.ignited == false) {
            aimingTile.isProtected = false;
        }

        // The default startAnimationTime is 0.3, so this step normally waits 0.3s before the
        // per-tile stage.
        if (startAnimationTime > 0.1f) {
            Invoke(new Action(playEachTileAnimation).Method.Name, startAnimationTime);
        } else {
            playEachTileAnimation();
        }
    }
    private void setTileToNormal () {
        if (aimingTile.ignited == false) {
            // Removes the TilePurchased component before turning a tile that is not ignited back
            // to Normal.
            TilePurchased tp = aimingTile.gameObject.GetComponent<TilePurchased>();
            if (tp != null) {
                Destroy(tp);
            }
            aimingTile.SetTileType(ETileType.Normal);
        }
    }
    protected virtual void playEachTileAnimation () {
        CGLog.Normal("playEachTileAnimation");
        // No score is given when this object or the target tile has decayed, and only a positive
        // score is pushed onto the target tile.
        if (decayed == false && targetTile.decayed == false) {
            int point = GameDataManager.scoreManager.score(scoreType);
            if (point > 0) {
                ETileColor pointColor = ETileColor.CountOf_ETileColor;
                switch (animatingType) {
                    case EAnimatingType.Laser:
                        pointColor = ETileColor.Green;
                        break;
                    case EAnimatingType.Rainbow:
                    case EAnimatingType.Composition_M4_M5:
                        pointColor = ETileColor.Red;
                        break;
                    case EAnimatingType.Bomb_Ignite:
                    case EAnimatingType.Diagonal:
                        pointColor = ETileColor.Blue;
                        break;
                    default:
                        break;
                }
                tManager.pushScore(targetTile, point);
            }
        }

    }
    protected virtual void playTileAnimation (Tile tile) {
        // A null tile still counts, so the end condition can still be reached.
        if (tile == null) {
            playedTileCount++;
            return;
        }
        if (tile.playableAnimationObjectList.Contains(this)) {
            playedTileCount++;
            // These tile types and mirrors drop this object from their playable list, so it will
            // not handle them a second time.
            if (tile.getTileType() == ETileType.DWARF || 
                tile.getTileType() == ETileType.Wire ||
                tile.getTileType() == ETileType.Virus || 
                tile.getTileType() == ETileType.WeakVirus ||
                tile.getTileType() == ETileType.Crystal ||
                tile.getTileType() == ETileType.CrystalVirus || 
                tile.getTileType() == ETileType.CrystalWeakVirus ||
                tile.IsTileMirror) {
                tile.playableAnimationObjectList.Remove(this);
            }
            if (decayed == false) {
                playDefaultTileAnimation(tile);
                EScoreAddType bombScoreType = GameDataManager.scoreManager.bombHitType(scoreType);
                int point = GameDataManager.scoreManager.score(bombScoreType);
                tManager.pushScore(tile, point);
                attack(tile);

                if (targetManager != null) {
                    targetManager.getTarget(EGameSuccessType.AchieveMission, tile);
                }
            }

            // A shootable or explosive bomb that is protected and not yet ignited is ignited here,
            // passing on the decayed state.
            if (tile.isTileBombCanShoot(true) || tile.isTileExplosive) {
                if (tile.ignited == false && tile.isProtected == true) {
                    tManager.igniteOneBomb(tile, decayed);
                }
            }
            // The normal tile action runs unless the object is decayed and a dwarf is present. A
            // mirror tile is always restored instead.
            if ((decayed == false || tile.DwarfID == 0) && tile.IsTileMirror == false) {
                tManager.eachTileAction(tile);
            } else {
                tile.restoreFromTileAnimation();
            }
            effectManager.makeComboEffect(tile.transform.localPosition);
        }
        // The increment after starting the ending steps keeps the count above tileDic.Count. Later
        // calls can still pass this check, but isEnded limits the parent notification to one.
        if (playedTileCount >= tileDic.Count && GameManager.Instance.gameStatus == EGameStatus.Animating) {
            playBeforeEndingAnimation();
            playedTileCount++;
        }
    }
    protected virtual void playDefaultTileAnimation (Tile tile) {
        if (tile.isProtected == false && tile.DwarfID == 0) {
            tile.eachTileAnimation(decayed);
        }
    }
    protected virtual void attack (Tile _t) {
        // The mirror manager is attacked only for tile type values outside 100–200. For example,
        // 99 and 201 are attacked, while 150 is skipped.
        if ((int)(_t.getTileType()) < 100 || (int)(_t.getTileType()) > 200) {
            mirrorManager.attack(_t, 1);
        }
        if (_t.TimeBombID > 0) {
            timeBombManager.attack(_t, 1);
        }
        if (_t.DwarfID > 0) {
            bossManager.moveDwarfAway(_t);
            int point = GameDataManager.scoreManager.score(EScoreAddType.HitDwarf);
            tManager.pushScore(_t, point);
        }
        // A broken mirror adds a fixed score of 7777 on that tile.
        if (tManager.breakMirror(_t)) {
            tManager.pushScore(_t, 7777);
        }
        ImageShaker.Shake(4, 2.4f, 1.2f, 0.08f);
    }
    protected virtual void playBeforeEndingAnimation () {
        // The delay is scaled by TimeManager.afterBombTimeValue on each call. Example: 0.08 × 2 =
        // 0.16 is delayed, while 0.08 × 1 = 0.08 is not above 0.1 and runs at once.
        afterTileWaitingTime *= TimeManager.afterBombTimeValue;
        Action method = new Action(PlayEndAnimation);
        if (afterTileWaitingTime > 0.1f) {
            Invoke(method.Method.Name, afterTileWaitingTime);
        } else {
            method();
        }
    }
    protected virtual void PlayEndAnimation () {
        // Scaled the same way. The default 0.15 × 1 = 0.15 is above 0.1, so EndAnimation is
        // delayed.
        endAnimationTime *= TimeManager.afterBombTimeValue;
        Action method = new Action(EndAnimation);
        if (endAnimationTime > 0.1f) {
            Invoke(method.Method.Name, endAnimationTime);
        } else {
            method();
        }
    }
    private void EndAnimation () {
        if (isEnded) {
            return;
        } else {
            isEnded = true;
        }
        // This is the deferred reset for the case where aiming equals target.
        if (resetBombOnStart == false) {
            setTileToNormal();
        }
        CGLog.Normal("Animation in object End : " + animatingType);
        parentManager.ObjectAnimationEnded(this);
    }

    /// <summary>
    /// Destroys the whole GameObject that the tween's cached transform belongs to, not just the
    /// tween.
    /// </summary>
    protected virtual void scaleEffectSpriteEnded (TweenScale _smaller) {
        Destroy(_smaller.cachedTransform.gameObject);
    }

    /// <summary>
    /// Example: row 3, col 12 gives "3,12". The comma keeps (1,23) and (12,3) from sharing a key.
    /// </summary>
    protected string tileKey (int _row, int _col) {
        return _row.ToString() + "," + _col.ToString();
    }
    /// <summary>
    /// Returns null for a cell that was never added through AddTile.
    /// </summary>
    protected Tile getTile (int _row, int _col) {
        string key = tileKey(_row, _col);
        if (tileDic.ContainsKey(key) == false) {
            return null;
        }
        return tileDic[key];
    }

    /// <summary>
    /// Write-only. OnEnable resets mDamage to 1, so a custom damage must be set after the object is
    /// enabled for each run.
    /// </summary>
    public int damagePerTile {
        set {
            mDamage = value;
            CGLog.Normal("DEFAULT DAMAGE SET " + mDamage);
        }
    }
}
