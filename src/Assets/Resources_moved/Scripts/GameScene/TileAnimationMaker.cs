/*
 * Builds and tracks the pooled animation objects that play when a special tile is fired at a
 * target. The required call order is: ReadyAnimation picks the animation type from the two tiles
 * and creates the object; AddTile feeds it tiles; StartAnimation hands it its data and moves it to
 * the playing list; each object later calls ObjectAnimationEnded. When the last playing object
 * ends, the per-tile lists are cleared, the combo shade fades out, and TileManager's
 * tileAllAnimationEnded is invoked after a delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class TileAnimationMaker : MonoBehaviour {
    /// <summary>
    /// Holds objects between StartAnimation and ObjectAnimationEnded. When it becomes empty, the
    /// end-of-all-animations handling runs.
    /// </summary>
    public List<TileAnimationObject> playingAnimationObjectList = new List<TileAnimationObject>();
    /// <summary>
    /// Every tile given to any animation since the last full end, listed once. Their
    /// playableAnimationObjectList is cleared when all animations are done.
    /// </summary>
    public List<Tile> tileAnimationAddedList = new List<Tile>();

    public GameObject m4Prefab;
    public GameObject m5Prefab;
    public GameObject m6Prefab;
    public GameObject c45Prefab;
    public GameObject c46Prefab;
    public GameObject checkPrefab;
    public GameObject bigBombPrefab;
    public GameObject decayPrefab;
    /// <summary>
    /// The object prepared by ReadyAnimation. It takes tiles through AddTile until StartAnimation
    /// hands it off and sets this back to null.
    /// </summary>
    private TileAnimationObject createdObject;
    private Vector3 targetPosition;
    private GameSceneSound sound;

    private ETileType aimingType;
    private EScoreAddType scoreType;
    private Tile targetTile;
    private Tile aimingTile;

    public UISprite comboShadeSprite;
    private float comboShadeAlpha;
    private int totalAnimationCount;

    //ANIMATION CREATE AND ADD
    void Awake () {
        // Remembers the editor alpha so ReadyAnimation can fade the shade back in to that value.
        comboShadeAlpha = comboShadeSprite.alpha;
        comboShadeSprite.gameObject.SetActive(false);
        totalAnimationCount = 0;

        // Warms the pool for each prefab. c46 gets the largest count because CreateNewObject uses
        // it for five animating types.
        PoolGameObject(m4Prefab, 2);
        PoolGameObject(m5Prefab, 2);
        PoolGameObject(m6Prefab, 2);
        PoolGameObject(c46Prefab, 8);
        PoolGameObject(c45Prefab, 1);
        PoolGameObject(checkPrefab, 1);
        PoolGameObject(bigBombPrefab, 1);
        PoolGameObject(decayPrefab, 2);

    }
    void Start () {
        sound = GameSceneSound.Instance;
    }
    public void AddTile (Tile tile) {
        if (tile != null) {
            // A tile is accepted only while an object is ready and does not already contain it.
            // Otherwise the "ALREADY INCLUEDED" message is logged. A null tile is ignored without
            // a log.
            if (createdObject != null && createdObject.isTileContained(tile) == false) {
                tile.AddAnimationObjList(createdObject);
                if (tileAnimationAddedList.Contains(tile) == false) {
                    tileAnimationAddedList.Add(tile);
                }
                createdObject.AddTile(tile);
            } else {
                CGLog.Normal("ALREADY INCLUEDED");
            }
        }
    }
    public void aimingStartAction (Vector3 _targetPosition, Tile _aiming) {
        // Only the aiming tile's type is recorded here.
        aimingType = _aiming.getTileType();
    }
    public TileAnimationObject CreateNewObject (EAnimatingType _type) {
        TileAnimationObject result = null;
        // Several types share prefabs. Composition_M5_M6 and the default case reuse the M4 prefab,
        // and BigCross is a c46 object with thickness set to 1.
        switch (_type) {
            case EAnimatingType.Laser:
                result = GameObjectPool.Instantiate<TileAnimationObjectM4>(m4Prefab);
                break;
            case EAnimatingType.Rainbow:
                result = GameObjectPool.Instantiate<TileAnimationObjectM5>(m5Prefab);
                break;
            case EAnimatingType.Bomb_Ignite:
                result = GameObjectPool.Instantiate<TileAnimationObjectM6>(m6Prefab);
                break;
            case EAnimatingType.Horizontal:
            case EAnimatingType.Vertical:
            case EAnimatingType.Diagonal:
            case EAnimatingType.Cross:
                result = GameObjectPool.Instantiate<TileAnimationObjectC46>(c46Prefab);
                break;
            case EAnimatingType.BigCross:
                TileAnimationObjectC46 bigCrossObj = GameObjectPool.Instantiate<TileAnimationObjectC46>(c46Prefab);
                bigCrossObj.thickness = 1;
                result = bigCrossObj;
                break;
            case EAnimatingType.Composition_M4_M5:
                result = GameObjectPool.Instantiate<TileAnimationObjectC45>(c45Prefab);
                break;
            case EAnimatingType.Composition_M5_M6:
                result = GameObjectPool.Instantiate<TileAnimationObjectM4>(m4Prefab);
                break;
            case EAnimatingType.Chess:
                result = GameObjectPool.Instantiate<TileAnimationObjectCheck>(checkPrefab);
                break;
            case EAnimatingType.BigBomb:
                result = GameObjectPool.Instantiate<TileAnimationBigBomb>(bigBombPrefab);
                break;
            case EAnimatingType.Decayed:
                result = GameObjectPool.Instantiate<TileAnimationObjectDecay>(decayPrefab);
                break;
            default:
                result = GameObjectPool.Instantiate<TileAnimationObjectM4>(m4Prefab);
                break;
        }
        if (result != null) {
            result.AnimatingType = _type;
        }
        result.transform.parent = gameObject.transform;
        result.transform.localScale = Vector3.one;
        result.transform.localPosition = Vector3.zero;
        // Adds a running number, e.g. "name:7". ObjectAnimationEnded and flush remove it with
        // Split(':')[0] before pooling, so reused objects don't pile up suffixes.
        result.name = result.name + ":" + (++totalAnimationCount);
        return result;
    }
    public void ReadyAnimation (Tile _target, Tile _aiming, bool _readyDecayAnimation) {
        targetTile = _target;
        aimingTile = _aiming;
        // Choice order: a decay request first, then a positive combined type, then the aiming
        // tile's own type, then an explosive target.
        ETileType combinedType = Utility.FindCombineType(targetTile, aimingTile);
        EAnimatingType aniType = EAnimatingType.NoAnimation;
        DataLogType log = DataLogType.MapBug;
        aimingType = aimingTile.getTileType();

        if (_readyDecayAnimation) {
            aniType = EAnimatingType.Decayed;
            scoreType = EScoreAddType.Invalid;
        } else if (combinedType > 0) {
            if (combinedType == ETileType.Bomb_Edge) {
                aniType = EAnimatingType.Composition_M4_M5;
                log = DataLogType.BombCompose45;
                scoreType = EScoreAddType.ShootM5;
            } else if (combinedType == ETileType.Bomb_Cross) {
                aniType = EAnimatingType.Diagonal;
                log = DataLogType.BombCompose46;
                scoreType = EScoreAddType.ShootM6;
            } else if (combinedType == ETileType.Bomb_BigM6) {
                aniType = EAnimatingType.Composition_M5_M6;
                log = DataLogType.BombCompose56;
                scoreType = EScoreAddType.ShootM6Big;
            }
            // After a composition, the target tile is reset unless the aiming tile is
            // Bomb_BiggerM6.
            if (_aiming.getTileType() != ETileType.Bomb_BiggerM6) {
                _target.resetTile();
            }
        } else if (aimingType == ETileType.Bomb_M4) {
            aniType = EAnimatingType.Laser;
            log = DataLogType.BombShootM4;
            scoreType = EScoreAddType.ShootM4;
        } else if (aimingType == ETileType.Bomb_M5 || aimingType == ETileType.Bomb_Clear) {
            aniType = EAnimatingType.Rainbow;
            log = DataLogType.BombShootM5;
            scoreType = EScoreAddType.ShootM5;
        } else if (aimingType == ETileType.Bomb_M6) {
            aniType = EAnimatingType.Bomb_Ignite;
            if (aimingType == ETileType.Bomb_M6) {
                log = DataLogType.BombShootM6;
            }
            scoreType = EScoreAddType.ShootM6;
        } else if (aimingType == ETileType.Explosive_Hor) {
            aniType = EAnimatingType.Horizontal;
            scoreType = EScoreAddType.ExpLineShoot;
        } else if (aimingType == ETileType.Explosive_Ver) {
            aniType = EAnimatingType.Vertical;
            scoreType = EScoreAddType.ExpLineShoot;
        } else if (aimingType == ETileType.Explosive_CrossDiagonal) {
            aniType = EAnimatingType.Diagonal;
            scoreType = EScoreAddType.ExpDiagShoot;
        } else if (aimingType == ETileType.Explosive_3COMBO) {
            aniType = EAnimatingType.Cross;
            scoreType = EScoreAddType.ExpCrossShoot;
        } else if (aimingType == ETileType.Explosive_5COMBO) {
            aniType = EAnimatingType.BigBomb;
            scoreType = EScoreAddType.ExpCrossShoot;
        } else if (aimingType == ETileType.Explosive_7COMBO) {
            aniType = EAnimatingType.BigCross;
            scoreType = EScoreAddType.ExpCrossShoot;
        } else if (aimingType == ETileType.Explosive_Chess) {
            aniType = EAnimatingType.Chess;
            scoreType = EScoreAddType.ExpCheckShoot;
        } else if (_target.isTileExplosive) {
            aniType = EAnimatingType.Rainbow;
            log = DataLogType.BombShootM5;
            scoreType = EScoreAddType.ShootM5;
        }

        // If no branch matched, aniType stays NoAnimation and CreateNewObject's default branch
        // returns an M4 object.
        createdObject = CreateNewObject(aniType);
        createdObject.sourceTileType = aimingType;

        // The combo shade is shown only for explosive or Bomb_Clear aiming tiles. It fades in over
        // 0.25 s to the stored alpha.
        if (aimingTile.isTileExplosive || aimingTile.getTileType() == ETileType.Bomb_Clear) {
            comboShadeSprite.gameObject.SetActive(true);

            TweenAlpha a = TweenAlpha.Begin(comboShadeSprite.gameObject, 0.25f, comboShadeAlpha);
        }
    }

    public TileAnimationObject StartAnimation (Vector3 _targetPosition) {
        CGLog.Normal("ANI START");
        // Without a prior ReadyAnimation this logs an error and returns null.
        if (createdObject == null) {
            CGLog.Error("READY OBJECT FIRST");
        } else {
            // Passing this lets the object report back through ObjectAnimationEnded when it
            // finishes.
            createdObject.SetDatas(aimingTile, targetTile, this, TileManager.Instance, _targetPosition, scoreType, sound);
            playingAnimationObjectList.Add(createdObject);
            CGLog.Warning("ANIMATION START: " + playingAnimationObjectList.Count);
        }
        TileAnimationObject result = createdObject;
        // From here on, AddTile rejects tiles until the next ReadyAnimation creates a new object.
        createdObject = null;
        return result;
    }

    /// <summary>
    /// Returns the object to the pool, then stops early if no TileManager exists. The final cleanup
    /// runs only after the last playing object ends.
    /// </summary>
    public void ObjectAnimationEnded (TileAnimationObject _obj) {
        playingAnimationObjectList.Remove(_obj);

        _obj.name = _obj.name.Split(':')[0];
        GameObjectPool.Destroy(_obj.gameObject);

        TileManager t = TileManager.Instance;
        if (t == null)
            return;
        if (playingAnimationObjectList.Count == 0) {
            CGLog.Warning("SEND MESSAGE TO TILENAMAGER");
            foreach (Tile tile in tileAnimationAddedList) {
                tile.playableAnimationObjectList.Clear();
            }
            tileAnimationAddedList.Clear();

            float delayTime = 0.45f;
            // The delay scales with afterBombTimeValue. For example, 2 gives 0.45 * 2 = 0.9 s
            // before tileAllAnimationEnded.
            delayTime *= TimeManager.afterBombTimeValue;
            TweenAlpha tap = TweenAlpha.Begin(comboShadeSprite.gameObject, 0.15f, 0);
            // deactiveComboShadeSprite is reached by name through eventReceiver, so renaming it
            // stops the shade from being deactivated.
            tap.callWhenFinished = "deactiveComboShadeSprite";
            tap.eventReceiver = this.gameObject;
            t.Invoke("tileAllAnimationEnded", delayTime);
        }
    }
    private void deactiveComboShadeSprite () {
        comboShadeSprite.gameObject.SetActive(false);
    }
    /// <summary>
    /// Returns every playing object to the pool at once. It does not clear tileAnimationAddedList,
    /// touch the shade or notify TileManager.
    /// </summary>
    public void flush () {
        foreach (TileAnimationObject obj in playingAnimationObjectList) {
            obj.name = obj.name.Split(':')[0];
            GameObjectPool.Destroy(obj.gameObject);
        }
        playingAnimationObjectList.Clear();
    }

    /// <summary>
    /// Creates count instances under this transform and returns them to the pool so later
    /// CreateNewObject calls can draw from it.
    /// </summary>
    private void PoolGameObject (GameObject prefab, int count) {
        List<GameObject> tmpList = new List<GameObject>();
        for (int i = 0; i < count; i++) {
            GameObject tmp = GameObjectPool.Instantiate(prefab);
            tmp.transform.parent = transform;
            tmp.transform.localPosition = Vector3.zero;
            tmp.transform.localScale = Vector3.one;
            tmpList.Add(tmp);
        }
        // All instances exist before any is returned, so the pool ends up holding count separate
        // objects.
        for (int i = 0; i < count; i++) {
            GameObjectPool.Destroy(tmpList[i]);
        }
        tmpList.Clear();
    }
}
