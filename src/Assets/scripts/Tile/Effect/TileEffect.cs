/*
 * TileEffect has empty Start and Update methods. TileMatchMaker gathers the tiles of one matched
 * run without duplicates and records the longest run per direction. Merge then folds in a second
 * run: a tile it shares with a run in a different direction can become the new bombTile, with the
 * bomb type chosen from the longest run lengths.
 */
using UnityEngine;
using System.Collections.Generic;

/* M1과 M2를 위한 이펙트 효과 */
public class TileEffect : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}

// 매칭할 타일끼리 모아두는 클래스 객체
public class TileMatchMaker
{

    /// <summary>
    /// Holds no duplicates; a tile counts as present if it is the same object or sits at the same
    /// row and column.
    /// </summary>
    public List<Tile> mergeTiles;   // 타일이 같은 것들만 모아두는 리스트
    public List<Tile> rowsTiles;
    public EMovingDirection direction;  // 이동 방향
    public ETileType bombType;          // 폭탄 타입
    public Tile bombTile;               // 폭탄으로 변환될 타일

    /// <summary>
    /// Both counts only ever grow, because SetDirectionCount keeps the larger of the old and new
    /// lengths.
    /// </summary>
    public int verticalCount = 0;       // 위에서 아래로 떨어지는 타일의 최대 개수
    public int horizontalCount = 0;     // 좌에서 우로 떨어지는 타일의 최대 개수

    public TileMatchMaker(List<Tile> newTiles, EMovingDirection _direction)
    {
        this.mergeTiles = new List<Tile>();
        this.rowsTiles = new List<Tile>();
        foreach (Tile tile in newTiles)
        {
            AddTile(tile);
        }
        this.direction = _direction;
        SetDirectionCount(newTiles.Count, _direction);

    }

    public void AddTile(Tile _tile)
    {
        if (HasTile(_tile) == false)
        {
            this.mergeTiles.Add(_tile);
        }
    }
    public bool HasTile(Tile _tile)
    {
        if (_tile == null)
            return false;

        if (mergeTiles == null || mergeTiles.Count <= 0)
            return false;
        foreach (var tile in mergeTiles)
        {
            if (tile == _tile || (tile.getRow() == _tile.getRow() && tile.getCol() == _tile.getCol()))
                return true;
        }
        return false;
    }

    private void SetDirectionCount(int count, EMovingDirection dir)
    {
        if (dir == EMovingDirection.Horizontal)
        {
            horizontalCount = Mathf.Max(count, horizontalCount);
        }
        else if (dir == EMovingDirection.Vertical)
        {
            verticalCount = Mathf.Max(count, verticalCount);
        }
    }

    // 같은 것들끼리 병합.
    public void Merge(List<Tile> _colsTiles, EMovingDirection _newDirection)
    {
        SetDirectionCount(_colsTiles.Count, _newDirection);
        ETileType interBombType;
        // A run of 6 or more in either direction gives Bomb_Clear, a run of exactly 5 gives
        // Bomb_M5, and anything else gives Bomb_M6; for example, 3 horizontal crossing 3 vertical
        // gives Bomb_M6.
        if (horizontalCount >= 6 || verticalCount >= 6)
        {
            interBombType = ETileType.Bomb_Clear;
        }
        else if (horizontalCount == 5 || verticalCount == 5)
        {
            interBombType = ETileType.Bomb_M5;
        }
        else
        {
            interBombType = ETileType.Bomb_M6;
        }

        foreach (Tile tile in _colsTiles)
        {
            // 만난 타일이 합쳐야할 타일 리스트에 존재 하는 타일이라면,
            if (HasTile(tile) == true && bombTile.getTileType() != ETileType.Bomb_M6 && direction != _newDirection)
            {
                // 만들 폭탄(M5, M6)이 나오지 않는 스테이지라면 그 밑 실행 구문를 건너뛴다.
                if (interBombType != ETileType.Bomb_Clear && GameManager.mapData.isBombAppear(interBombType) == false)
                {
                    continue;
                }

                // 폭탄이 M5 타입일 경우 새로운 M5 타입이 될 수 없기 때문에 건너뛴다.
                if (bombType == ETileType.Bomb_M5)
                {
                    continue;
                }

                bombType = interBombType;
                bombTile = tile;
                if (interBombType == ETileType.Bomb_M6)
                    AGAchievementManager.sharedManager.addValue(EAchievementType.MakeM6, 1);
            }
            else
            {
                // Tiles that do not qualify are merged in; AddTile drops any that are already
                // present.
                AddTile(tile);
            }


        }
    }

    public string desc
    {
        get
        {
            // Builds a readable list of the bomb position and the merged tile positions; a missing
            // bomb shows as "NULL".
            string desc = "Bombs : " + tileDesc(bombTile) + " / Tiles : ";
            foreach (Tile _t in this.mergeTiles)
            {
                desc += tileDesc(_t) + ", ";
            }
            return desc;
        }
    }
    private string tileDesc(Tile _t)
    {
        if (_t == null)
            return "NULL";
        return "(" + _t.getRow() + ", " + _t.getCol() + ")";
    }
}
