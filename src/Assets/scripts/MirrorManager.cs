/*
 * Creates a Mirror on the tile board for each shadow coordinate in the map, keys it by row and
 * column, and resolves tile hits against it. attack credits the broken count to the target
 * tracker, or to GameManager when there is none, adds score, and drops dead mirrors from the
 * lookup. Queries return -1 or null when there is no mirror.
 */
using UnityEngine;
using System.Collections.Generic;

public class MirrorManager : MonoBehaviour
{
    private Dictionary<int, Mirror> shadowDic;
    private int maxRow;
    
    public GameObject tileBoard;
    public Mirror mirrorPrefab;
    
    private int xGravityValue;
    private int yGravityValue;
    
    void Awake()
    {
        maxRow = GameManager.mapData.getRow();
    }

    // Use this for initialization
    void Start()
    {
        makeShadow();
    }
    
    void makeShadow()
    {
        List<StCoordData> list = GameManager.mapData.shadowCoordDataList;

        if (list != null && list.Count > 0)
        {
            // The dictionary exists only when the map lists shadows, which is why every query
            // checks it for null first.
            shadowDic = new Dictionary<int, Mirror>();

            foreach (StCoordData _sc in list)
            {
                GameObject _go = NGUITools.AddChild(tileBoard, mirrorPrefab.gameObject);
                Mirror _mirror = _go.GetComponent<Mirror>();
                if(_mirror == null){
                    continue;
                }
                _mirror.setCoordData(_sc);
                shadowDic.Add(shadowKey(_sc.row, _sc.col), _mirror);
            }
        }
    }
    /// <summary>
    /// Column-major key: with maxRow 9, row 2 col 3 gives 3*9+2 = 29. Keys stay distinct only while
    /// row is below maxRow.
    /// </summary>
    int shadowKey(int _row, int _col)
    {
        return _col * maxRow + _row;
    }

    /// <summary>
    /// These values are copied onto the mirror at each hit.
    /// </summary>
    public void setGravityValue(int _xValue, int _yValue)
    {
        this.xGravityValue = _xValue;
        this.yGravityValue = _yValue;
    }

    // 이미 터진 섀도우. 또는 없는 섀도우에 충돌한 경우.
    public bool attack(Tile _t, int _count)
    {
        if (shadowDic == null)
        {
            return false;
        }

        int _key = shadowKey(_t.getRow(), _t.getCol());
        if (!shadowDic.ContainsKey(_key))
        {
            return false;
        }
        Mirror _obj = shadowDic[_key];

        if(_obj == null)
        {
            return false;
        }
        
        _obj.xDropValue = xGravityValue;
        _obj.yDropValue = yGravityValue;
        
        
        int _brokenCount = _obj.attack(_count);

        // A zero broken count, as from an already dead mirror, returns false and leaves score and
        // targets untouched.
        if(_brokenCount > 0)
        {
            GameSceneTargetManager _gstm = GameSceneTargetManager.Instance;
            if(_gstm != null)
            {
                _gstm.getTarget(EGameSuccessType.KillEveryMonster, _t, _brokenCount);
            }
            else
            {
                GameManager.Instance.setAlienKilled(_brokenCount);
            }
            
			TileManager _tm = TileManager.Instance;
			if(_tm != null) {
				// Score scales with the pieces broken: breaking 2 scores twice the MonsterAttack
				// base.
				int _baseScore = GameDataManager.scoreManager.score(EScoreAddType.MonsterAttack) * _brokenCount;
				_tm.pushScore(_t, _baseScore);
			}
			
            // Dead mirrors leave the lookup, so later queries on that cell return -1 or null.
            if(_obj.isDead)
            {
                shadowDic.Remove(_key);
            }
        }
        else{
            return false;
        }
        return true;
    }

    
    // 없으면 음수를 반환함.
    public int shadowCount(int _row, int _col)
    {
        if (shadowDic == null) return -1;
        
        int _key = shadowKey(_row, _col);
        
        if (!shadowDic.ContainsKey(_key)) return -1;

        Mirror _obj = shadowDic[_key];        
        return _obj.count;
    }
    
    public int GetShadowCount(Tile tile)
    {
        if (shadowDic == null) return -1;
        
        int _key = shadowKey(tile.row, tile.col);
        
        if (!shadowDic.ContainsKey(_key)) return -1;

        Mirror _obj = shadowDic[_key];        
        return _obj.count;
    }

    // 없으면 null
    public UISprite shadowSprite(int _row, int _col)
    {
        if (shadowDic == null) return null;
        
        int _key = shadowKey(_row, _col);
        
        if (!shadowDic.ContainsKey(_key)) return null;
        
        Mirror _obj = shadowDic[_key];
        return _obj.shadowSprite;
    }
    
    // 거울이 파괴됨. 더 이상 만들어 지지 않음.
    public void gameEnd()
    {
        if (shadowDic != null)
        {
            // Destroys each mirror still in the lookup and empties it.
            foreach (Mirror _m in shadowDic.Values)
            {
                Destroy(_m.gameObject);
            }
            
            shadowDic.Clear();
        }
    }
}
