/*
 * Resolves what happens when a bomb or explosive tile is aimed, fired or chained, and refills the
 * board under the current gravity. TileAimingAction resets the per-call state, calls
 * GatherTileForAnimation and reads the result from animationTileDic. It then shows delayed aim
 * highlights for a Check, or hands the tiles to tileAnimationMaker and starts the bomb animation
 * for Swap and above. The shape helpers all feed GatherOneTileForAnimation, which filters tiles,
 * records bombAnimationPhase and queues chained bombs in aniBombQueue. isTileRemoved only marks
 * cells in tileStatusTable; removeMatchedTiles later sweeps those cells out of tileTable.
 * moveTilesDown scans the board in gravity order and uses moveTileDownRecursive and
 * findNextMoveRowNcol to slide tiles, pass them through portals or spawn new ones.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class TileManager : MonoBehaviour, IGameManager, IUserDataManager
{
	#region TILE_AIMING_ACTION

    // 폭탄 타일 반응 메소드 집중 구역
    
	TileAnimationObject TileAimingAction(Tile _target, Tile _aiming, ETileActionType _actionType)
	{
        // A null target yields no animation; _aiming is used from the next line on without a null
        // check.
        if (_target == null)
        {
            return null;
        }

        ETileType aimingType = _aiming.getTileType();
        ETileType types = Utility.FindCombineType(_target, _aiming);

        // Swap and every action type after it in enum order are the "firing" actions. A target on
        // a swamp that is already ignited only loses its ignition, and nothing animates.
        if (_actionType >= ETileActionType.Swap)
        {
            if (swampManager.isSwampExist(_target.getRow(), _target.getCol()) && _target.ignited == true)
            {
                _target.ignited = false;
                return null;
            }
        }

        scoringTime = normalScoringTime;
		
		// Only a Remove whose aiming tile is not ignited starts a new phase in GameManager.
		if (_actionType == ETileActionType.Remove && (_aiming.ignited == false))	
		{
			GameManager.Instance.addPhase();
		}

        // Per-call reset: GatherOneTileForAnimation stamps each gathered tile with
        // bombAnimationPhase (0 here) and appends chained bombs to aniBombQueue, so both must
        // start fresh before gathering.
        bombAnimationPhase = 0;
        aniBombQueue.Clear();
        GatherTileForAnimation(_target, _aiming, _actionType);

		bool isComboAction = false; // 공명타일 애니메이션
        bool decayTileAimed = false; // 썩는 타일 애니메이션
		// Scans the gathered set. Any decayed tile switches on the decay highlight, and for firing
		// actions it also sets the decayTileRemoving field that eachTileAction reads later. Any
		// explosive tile makes this a combo, which picks the combo sound and highlight.
		foreach (Tile at in animationTileDic.Keys)
		{
			if (at.decayed)
			{
                decayTileAimed = true; // 투사를 위한 체크
                if (_actionType >= ETileActionType.Swap) // 폭발 체크
                {
                    decayTileRemoving = true; // 제거를 위한 체크
                }
			}
			
			if (at.isTileExplosive){
				isComboAction = true;
			}
		}

        if (_actionType >= ETileActionType.Swap)
        {
            // The decay check is repeated on a fresh Check-mode gathering, and either result
            // counts.
            bool isDecayAimed = InstantCheckAimedTilesHasDecay(_target, _aiming);
            isDecayAimed = isDecayAimed || decayTileRemoving;

            // M6 ignition. It only converts a target that has no block (BlockID below zero), no
            // dwarf and is not a treasure. A second hit on an already ignited target just clears
            // its ignition.
            if (aimingType == ETileType.Bomb_M6)
            {
                if (_target.BlockID < 0 && _target.DwarfID == 0 && _target.getTileType() != ETileType.Treasure)
                {
                    if (_target.ignited == true)
                        _target.ignited = false;
                    else if (_target != _aiming || _target.getTileType() == ETileType.Bomb_M6)
                    {
                        // At most one fuse copy exists at a time. It is a new tile at the target's
                        // cell that keeps the target's old type and is flagged ignited, and it is
                        // only made for a shootable or explosive target other than the aiming tile
                        // itself. isTileRemoved never removes this copy.
                        if (igniteAimedTile == null)
                        {
                            if (_target.isTileBombCanShoot(true) || _target.isTileExplosive)
                            {
                                if (_aiming != _target)
                                {
                                    igniteAimedTile = makeOneTile(_target.getRow(), _target.getCol(), false);
                                    igniteAimedTile.SetTileType(_target.getTileType());
                                    igniteAimedTile.ignited = true;
                                }
                            }
                        }

                        CGLog.Normal("IGNITE " + aimingType);
                        // The target becomes an ignited, protected M6. Because isTileRemoved
                        // requires isProtected to be false, it survives this blast. The mission
                        // check runs before SetTileType overwrites its type.
                        _target.ignited = true;
                        GameManager.Instance.checkCanAchieveMission(_target, true);
                        _target.SetTileType(aimingType);
                        _target.isProtected = true;
                    }
                }
                else
                {
                    // A blocked, dwarf or treasure target is not converted; instead a fuse copy of
                    // the M6 type is placed at its cell.
                    if (igniteAimedTile == null)
                    {
                        igniteAimedTile = makeOneTile(_target.getRow(), _target.getCol(), false);
                        igniteAimedTile.SetTileType(aimingType);
                        igniteAimedTile.ignited = true;
                    }
                }
            }

            tileAnimationMaker.ReadyAnimation(_target, _aiming, isDecayAimed);

            if (_aiming.isTileExplosive)
            {
                AGAchievementManager.sharedManager.addValue(EAchievementType.UseExplosive, 1);
            }
        }

		// Uncheck clears any aim highlight left by an earlier Check.
		if (_actionType == ETileActionType.Uncheck){
			resetIsAimed();
	    }

        if (_actionType == ETileActionType.Check)
        {
            if (isComboAction)
            {
                sound.playSound(EGameSceneSound.AimCombo);
            }
            else
            {
                sound.playSound(EGameSceneSound.AimNormal);
            }
        }

		// If FindCombineType gives a value below zero, the loop exits before handling any tile.
		// For a Check, phase 0 highlights at once; a tile gathered at phase 3 is highlighted after
		// 3 × 0.05 = 0.15 s. Firing actions instead hand each tile to tileAnimationMaker.
		foreach (Tile aimed in animationTileDic.Keys) // 팝업 연출 
		{
            if (types < 0)
				break;

            if (_actionType == ETileActionType.Check)
            {
                int phase = animationTileDic[aimed];

                if (phase <= 0)
                {
                    setIsAimed(aimed, aimingType, isComboAction, decayTileAimed);
                }
                else
                {
                    float delay = phase * 0.05f;
                    setIsAimedDelay(aimed, aimingType, isComboAction, decayTileAimed, delay);
                }
            }
            else
            {
                tileAnimationMaker.AddTile(aimed);
            }
		}
		// The dictionary is emptied because its tiles now live in the highlight calls or in
		// tileAnimationMaker. The next gathering and the duplicate check in
		// GatherOneTileForAnimation both rely on it starting empty.
		animationTileDic.Clear();
		
		if (_actionType >= ETileActionType.Swap)
		{
			// Only firing actions end aiming and start an animation. Check and Uncheck return null
			// because no tile disappears.
			tileAimingEnd(EUserMissedType.NotMissed);
            return WhenBombShootStarted(_aiming, _target);
		}
		
        // Check 메시지는 타일 증발이 일어나지 않으므로 생명주기가 다르다.
		return null;
	}

    /// <summary>
    /// Temporarily swaps animationTileDic for an empty dictionary so a Check-mode gathering can be
    /// inspected without disturbing the live table, then puts the original back.
    /// </summary>
    bool InstantCheckAimedTilesHasDecay(Tile _target, Tile _aiming)
    {
        Dictionary<Tile, int> animationTableBackup = animationTileDic;
        animationTileDic = new Dictionary<Tile, int>();
        GatherTileForAnimation(_target, _aiming, ETileActionType.Check);

        bool decayTileAimed = false;
        foreach (Tile at in animationTileDic.Keys)
        {
            if (at.decayed)
            {
                decayTileAimed = true;
            }
        }

        animationTileDic = animationTableBackup;
        return decayTileAimed;
    }

    TileAnimationObject WhenBombShootStarted(Tile _aiming, Tile _target)
    {
        // An empty combine type means there is nothing to fire, so no animation object is
        // returned. The range item is still consumed before that check.
        afterItemUseAction(EItemType.InGame_AddRange);

        ETileType types = Utility.FindCombineType(_target, _aiming);
        if (types == ETileType.Empty)
        {
            return null;
        }

        // 폭발 시작 시점에 섞는다.
        if (_aiming.isTileExplosive || _aiming.isTileBombCanShoot(true))
        {
            // Reshuffles a shootable or explosive aiming tile until its color differs from the
            // target's, unless it is the target itself. For example, a red bomb aimed at a red
            // tile keeps shuffling until it is not red.
            while (true)
            {
                _aiming.ShuffleTile();
                if (_aiming == _target)
                {
                    break;
                }
                if (_aiming.getTileColor() != _target.getTileColor())
                {
                    break;
                }
            }
        }

        // The game is switched to Animating before the animation starts at the target's local
        // position.
        GameManager.Instance.gameStatus = EGameStatus.Animating;
        return tileAnimationMaker.StartAnimation(_target.transform.localPosition);
    }

	// 애니메이션 주체
	public void eachTileAction(Tile tile)
	{
        // isTileRemoved decrements the tile's count and may mark its cell for removal. If the tile
        // counts as removed, is a shootable bomb or a dwarf, or decay removal is active, a
        // TileBombSheild on it is consumed and the cell is reset to Normal, so the shield saves
        // the tile. Every other tile returns from its animation state.
        bool removed = isTileRemoved(tile, EMovingDirection.Neutral);
        
        if (removed || tile.isTileBombCanShoot(false) || tile.getTileType() == ETileType.DWARF || decayTileRemoving)
        {
            TileBombSheild shield = tile.gameObject.GetComponent<TileBombSheild>();
            if (shield != null)
            {
                shield.removeShield();
                restoreAbsolutelyRemovedTile(tile);
            }
        }
        else
        {
            tile.restoreFromTileAnimation();
        }
	}


    private bool igniteAllRestBomb(bool _bomb, bool _explosive)
    {
        Debug.Log("TileManager.igniteAllResetBomb()");

        // A tile that is both a shootable bomb and explosive is added twice when both flags are
        // set, so it is fired twice.
        List<Tile> bombTilesToIgnite = new List<Tile>();

        // 타일 검색
        if (!_bomb && !_explosive)
        {
            return false;
        }

        foreach (Tile tile in tileTable.Values)
        {
            if (_bomb)
            {
                if (tile.isTileBombCanShoot(true))
                {
                    bombTilesToIgnite.Add(tile);
                }
            }
            if (_explosive)
            {
                if (tile.isTileExplosive)
                {
                    bombTilesToIgnite.Add(tile);
                }
            }

        }

        // Returns false when neither flag is set or no matching tile exists; otherwise each tile
        // is fired at itself as a RemoveRecursive and the method returns true.
        if (bombTilesToIgnite == null || bombTilesToIgnite.Count <= 0)
        {
            return false;
        }

        foreach (Tile tile in bombTilesToIgnite)
        {
            Debug.Log("7");
            TileAimingAction(tile, tile, ETileActionType.RemoveRecursive);
        }

        return true;
    }

    // M4 폭탄형
    void tileAimingActionM4(Tile _target, Tile _aiming, ETileActionType _actionType)
    {
        // Power 1 with a negative diagonal value keeps offsets at Manhattan distance 1 or less:
        // the target plus its four orthogonal neighbours.
        tileAimingActionBombShape(_target, _aiming, _actionType, 1, -1);
    }

    // M5 같은 색 타일 전체 파괴
    void tileAimingActionM5(Tile _target, Tile _aiming, ETileActionType _actionType)
    {
        ETileColor findingColor = _target.getTileColor();

        // A self-triggered M5 (target equals aiming) takes its color from a random Normal tile.
        // That tile is cached in randomTileForM5Match so repeated calls in one blast use the same
        // color. The bomb is restored just before it explodes.
        if (_target == _aiming)
        {
            // 공명 타일의 색깔을 섞는 로직.
            if (randomTileForM5Match == null)
            {
                randomTileForM5Match = randomTileForRandomColor();
            }

            findingColor = randomTileForM5Match.getTileColor();
            
			// 터지기 직전에 되살린다.
            _aiming.restoreFromTileAnimation();
        }

        if (!_target.isTileCanBeRemoved)
        {
            return;
        }

        // A target that can't be matched, holds no dwarf and is not itself M5 only breaks itself.
        // For a Mirror_Target, every mirror target on the board is gathered instead.
        if (!_target.IsTileCanBeMatched && _target.DwarfID == 0 && _target.getTileType() != ETileType.Bomb_M5)
        {
            if (_target.getTileType() == ETileType.Mirror_Target)
            {
                foreach (Tile tile in tileTable.Values)
                {
                    if (tile.getTileType() == ETileType.Mirror_Target)
                    {
                        GatherOneTileForAnimation(tile, _target, _aiming, _actionType);
                    }
                }
            }
            else
            {
                GatherOneTileForAnimation(_target, _target, _aiming, _actionType);
            }
        }
        else
        // 공명 터지기
        {
            // Otherwise every tile of the chosen color that can be matched, or holds a dwarf, is
            // gathered.
            foreach (Tile tile in tileTable.Values)
            {
                if (tile.getTileColor() == findingColor)
                {
                    if (tile.IsTileCanBeMatched || tile.DwarfID > 0)
                    {
                        GatherOneTileForAnimation(tile, _target, _aiming, _actionType);
                    }
                }
            }
        }
    }

    Tile randomTileForRandomColor()
    {
        Tile _a = null;
        // Makes up to 20 random draws over cell indices 0 to maxRow*maxCol-1 using the
        // single-index key. If no draw lands on a Normal tile, it returns the last tile found, or
        // null if no draw hit an existing tile.
        for (int i = 0; i < 20; i++)
        {
            int randomNum = Random.Range(0, maxRow * maxCol);
            string _key = makeHashKey(randomNum);

            if (!tileTable.ContainsKey(_key))
            {
                continue;
            }

            _a = tileTable[_key];
            
            if (_a.getTileType() != ETileType.Normal)
            {
                continue;
            }

            break;
        }

        return _a;
    }

    void tileAimingActionBombShape(Tile _target, Tile _aiming, ETileActionType _actionType, int _bombPower, int _diagReduceValue)
    {
        int targetRow = _target.getRow();
        int targetCol = _target.getCol();
        int power = _bombPower;

        // i is the row offset and j the column offset, both running from -power to power. A
        // negative _diagReduceValue keeps Manhattan distance ≤ power, which gives a diamond.
        // Otherwise the limit is power*2 − _diagReduceValue. For example, power 2 with value 1
        // allows distance ≤ 3, which is the 5×5 square without its four corners; power 1 with
        // value 0 gives the full 3×3.
        for (int j = power * -1; j < (power + 1); j++)
        {
            for (int i = power * -1; i < (power + 1); i++)
            {
                int distance = Mathf.Abs(j) + Mathf.Abs(i);
                if (distance > power && _diagReduceValue < 0)
                {
                    continue;
                }
                if (distance > (power * 2 - _diagReduceValue))
                {
                    continue;
                }

                string _key = makeHashKey(i + targetRow, j + targetCol);

                if (tileTable.ContainsKey(_key))
                {
                    Tile _t = tileTable[_key];

                    GatherOneTileForAnimation(_t, _target, _aiming, _actionType);
                }
            }
        }
    }

    void tileAimingActionEdge(Tile _target, Tile _aiming, ETileActionType _actionType, int _borderWidth)
    {
        int targetRow = _target.getRow();
        int targetCol = _target.getCol();

        // i becomes the target's distance to the nearest board edge, capped at 100, and picks the
        // ring the target lies on.
        int i = 100;

        if (i > targetRow)
        {
            i = targetRow;
        }
        if (i > targetCol)
        {
            i = targetCol;
        }
        if (i > maxRow - targetRow - 1)
        {
            i = maxRow - targetRow - 1;
        }
        if (i > maxCol - targetCol - 1)
        {
            i = maxCol - targetCol - 1;
        }

        // Keeps the cells within _borderWidth of the ring's edge inside the band from i to
        // max−i−1. For example, on a 9×9 board with the target at row 2, column 5, i is 2; width 1
        // gives w=2 and w2=w3=6, so rows and columns 2 to 6 are scanned and only the cells whose
        // row or column is 2 or 6 are gathered.
        int w = i + _borderWidth - 1;
        int w2 = maxRow - i - _borderWidth;
        int w3 = maxCol - i - _borderWidth;

        for (int j = i; j < maxCol - i; j++)
        {
            for (int k = i; k < maxRow - i; k++)
            {
                if ((j <= w || k <= w || j >= w3 || k >= w2))
                {
                    string _key = makeHashKey(k, j);
                    if (tileTable.ContainsKey(_key))
                    {
                        Tile _t = tileTable[_key];
                        GatherOneTileForAnimation(_t, _target, _aiming, _actionType);
                    }
                }
            }
        }
    }

    void tileAimingActionX(Tile _target, Tile _aiming, ETileActionType _actionType)
    {
        int power = 1;
        int targetRow = _target.getRow();
        int targetCol = _target.getCol();

        for (int j = power * -1; j <= power; j++)
        {
            for (int i = power * -1; i <= power; i++)
            {
                // Equal absolute offsets within power 1 select the target and its four diagonal
                // neighbours.
                if (Mathf.Abs(j) == Mathf.Abs(i))
                {
                    string _key = makeHashKey(targetRow + i, targetCol + j);
                    if (tileTable.ContainsKey(_key))
                    {
                        Tile _t = tileTable[_key];

                        GatherOneTileForAnimation(_t, _target, _aiming, _actionType);
                    }
                }
            }
        }
    }

    void tileAimingActionSpecial(Tile _target, Tile _aiming, ETileActionType _actionType)
    {
        int targetRow = _target.getRow();
        int targetCol = _target.getCol();

        for (int x = 0; x < maxCol; x++)
        {
            for (int y = 0; y < maxRow; y++)
            {
                // Selects every cell on the target's row, its column and both diagonals through it
                // (constant x−y and constant x+y).
                if (y == targetRow || x == targetCol || x - y == targetCol - targetRow || x + y == targetCol + targetRow)
                {
                    string _key = makeHashKey(y, x);
                    if (tileTable.ContainsKey(_key))
                    {
                        Tile _t = tileTable[_key];
                        GatherOneTileForAnimation(_t, _target, _aiming, _actionType);
                    }
                }
            }
        }
    }

    void tileAimingActionLine(Tile _target, Tile _aiming, ETileActionType _actionType, EMovingDirection _dir, int _depth)
    {
        int targetRow = _target.getRow();
        int targetCol = _target.getCol();

        // The target is gathered first, so its phase entry exists even when the band loops skip
        // it.
        GatherOneTileForAnimation(_target, _target, _aiming, _actionType);

        for (int i = 0; i < maxRow; i++)
        {
            for (int j = 0; j < _depth; j++)
            {
                // The band is _depth cells wide around the target's line. delta=(_depth−1)/2, so
                // depth 3 covers offsets −1, 0 and 1, while depth 2 covers 0 and 1. This first
                // band covers the columns around the target's column in every row and is skipped
                // for Vertical.
                int delta = (_depth - 1) / 2;
                int colDelta = j - delta;

                string _key = makeHashKey(i, targetCol + colDelta);

                if (tileTable.ContainsKey(_key) && _dir != EMovingDirection.Vertical)
                {

                    Tile _t = tileTable[_key];
                    GatherOneTileForAnimation(_t, _target, _aiming, _actionType);
                }
            }
        }

        // The row band around the target's row is skipped for Horizontal; any other direction
        // gathers both bands, which forms a cross.
        for (int i = 0; i < maxCol; i++)
        {
            for (int j = 0; j < _depth; j++)
            {
                int delta = (_depth - 1) / 2;
                int rowDelta = j - delta;

                string _key = makeHashKey(targetRow + rowDelta, i);

                if (tileTable.ContainsKey(_key) && _dir != EMovingDirection.Horizontal)
                {

                    Tile _t = tileTable[_key];
                    GatherOneTileForAnimation(_t, _target, _aiming, _actionType);
                }
            }
        }
    }

    void tileAimingActionLaser(Tile _target, Tile _aiming, ETileActionType _actionType)
    {
        // The step from the aiming tile to the target is repeated as a beam. A zero step, where
        // the tile fires at itself, breaks only that cell.
        int powRow = _target.getRow() - _aiming.getRow();
        int powCol = _target.getCol() - _aiming.getCol();

        if (powRow == 0 && powCol == 0)
        {
            GatherOneTileForAnimation(_target, _target, _aiming, _actionType);
            return;
        }

        int frontRow = _aiming.getRow();
        int frontCol = _aiming.getCol();

        // Starts at the aiming cell and advances by the step for up to 20 cells, stopping once it
        // leaves the board. If the step is 2 or more in either axis, the cell at the integer
        // half-step is also taken so gaps are filled. For example, a step of (2,0) adds the cell
        // one row ahead, and a step of (3,1) adds (1,0).
        for (int i = 0; i < 20; i++)
        {
            string _key = makeHashKey(frontRow, frontCol);
            if (tileTable.ContainsKey(_key))
            {
                Tile _t = tileTable[_key];
                GatherOneTileForAnimation(_t, _target, _aiming, _actionType);
            }

            if (Mathf.Abs(powRow) >= 2 || Mathf.Abs(powCol) >= 2)
            {
                int middleRow = powRow / 2;
                int middleCol = powCol / 2;
                string middlekey = makeHashKey(frontRow + middleRow, frontCol + middleCol);

                if (tileTable.ContainsKey(middlekey))
                {
                    Tile _t = tileTable[middlekey];
                    GatherOneTileForAnimation(_t, _target, _aiming, _actionType);
                }
            }

            frontRow += powRow;
            frontCol += powCol;
            
            if (frontRow >= maxRow || frontCol >= maxCol || frontRow < 0 || frontCol < 0)
            {
                break;
            }
        }
    }

    void tileAimingActionClear(Tile _target, Tile _aiming, ETileActionType _actionType)
    {
        // Offers every existing tile on the board; GatherOneTileForAnimation's filters decide what
        // is kept.
        for (int x = 0; x < maxCol; x++)
        {
            for (int y = 0; y < maxRow; y++)
            {
                string _key = makeHashKey(y, x);
                if (!tileTable.ContainsKey(_key))
                {
                    continue;
                }
                Tile _t = tileTable[_key];
                GatherOneTileForAnimation(_t, _target, _aiming, _actionType);
            }
        }
    }

    void tileAimingActionChess(Tile _target, Tile _aiming, ETileActionType _actionType)
    {
        // Gathers all tiles whose row+column parity matches the target's. For example, a target at
        // (2,3) is odd, so every odd-parity cell is gathered.
        int _colorFlag = (_target.getRow() + _target.getCol()) % 2;

        foreach (Tile _t in tileTable.Values)
        {
            int _row = _t.getRow();
            int _col = _t.getCol();

            if ((_row + _col) % 2 == _colorFlag) 
            {
                GatherOneTileForAnimation(_t, _target, _aiming, _actionType);
            }
        }
    }

    public void crashRandomTile(int _count)
    {
        // Each random Normal tile takes one hit, and only those the hit actually removes play
        // their animation.
        List<Tile> randList = makeRandomTiles(_count, ETileType.Normal);

        foreach (Tile _t in randList)
        {
            if (isTileRemoved(_t, EMovingDirection.Neutral))
            {
                _t.eachTileAnimation();
            }
        }
    }

    void GatherOneTileForAnimation(Tile _t, Tile _target, Tile _aiming, ETileActionType _actionType)
    {
        if (_target == null)
        {
            return;
        }
        
        // The first gathering of a tile wins, so it keeps the phase it was first stamped with.
        // Tiles that can't be removed and cells under a swamp are never gathered.
        if (animationTileDic.ContainsKey(_t))
        {
            return;
        }

        if (!_t.isTileCanBeRemoved)
        {
            return;
        }

        if (swampManager.isSwampExist(_t.getRow(), _t.getCol()))
        {
            return;
        }

        animationTileDic.Add(_t, bombAnimationPhase); // REMOVE or AIM
        
        ETileType aimingType = _t.getTileType();

        // Shootable or explosive tiles, other than the firing tile and touchedTile, are queued in
        // aniBombQueue so they chain-explode.
        if (_t.isTileBombCanShoot(true) || _t.isTileExplosive)
        {
            if (_aiming == null || _t != _aiming)
            {
                if (_t != touchedTile)
                {
                    aniBombQueue.Add(_t); // 큐 넣기
                }
            }
        }
    }

    bool isTileRemoved(Tile _t, EMovingDirection _d)
	{
		ETileType _tileType = _t.getTileType();

		// Each call costs one hit even when a rule below overrides removal. A tile is removed only
		// on the hit that brings tileCount to exactly 0 while it is unprotected; for example, a
		// count of 2 survives the first hit and is removed on the second.
		_t.tileCount--;
		
		bool isRemoved = (_t.isProtected == false && _t.tileCount == 0);

        ////////////////////
        /// 타일 제거 방식의 각기 다른 조건.

        if (_t.isTileCanBeRemoved == false) // 회색 처리된 타일
        {
            isRemoved = false;
        }
        else if (igniteAimedTile != null && _t == igniteAimedTile) // 도화선은 자신이 폭발하지 않는다.
        {
            isRemoved = false;
        }
        else if (_tileType == ETileType.Wire)
        {
            _t.setTileSavedType();
            isRemoved = false;
            int _score = GameDataManager.scoreManager.score(EScoreAddType.RemoveWire);
            pushScore(_t, _score);
        }
        else if (_tileType == ETileType.WeakVirus)
        {
            weakVirusAttacked = true;
        }
        else if (_tileType == ETileType.DWARF)
        {
            isRemoved = false;
        }
        else if (_t.crystalOpenType != ETileType.Invalid)
        {
            removeCrystalToBush(_t);
            isRemoved = false;
        }
        else if (_t.getTileType() == ETileType.Mirror_Target)
        {
            pushScore(_t, 7777);
            isRemoved = false;
        }
        else if (_tileType == ETileType.Treasure)
        {
            openTreasure(_t);
            isRemoved = false;
        }
        else if (_t.gravityDirection != EGravityDirection.Invalid)
        {
            gManager.gravityBombRemoved(_t, false);
        }

        
        // Removal here only marks the cell. The tile object stays in tileTable until
        // removeMatchedTiles sweeps marked cells.
        if (isRemoved == true)
        {
            removeTileAbsolutely(_t, _d);

            if (_t.decayed)
            {
                bossManager.decayTileRemoved(_t);
            }
        }
        
        return isRemoved;
	}

    void removeTileAbsolutely(Tile _t, EMovingDirection _d)
    {
        // Out-of-range cells are ignored. The moving direction is stored as the cell status, and
        // removeMatchedTiles treats any status above Normal as marked.
        if (_t.getRow() < 0)
        {
            return;
        }
        if (_t.getRow() >= maxRow)
        {
            return;
        }
        if (_t.getCol() < 0)
        {
            return;
        }
        if (_t.getCol() >= maxCol)
        {
            return;
        }

        if (_t != null)
        {
            tileStatusTable[_t.getRow(), _t.getCol()] = (ETileStatus)_d;
        }
    }

    void restoreAbsolutelyRemovedTile(Tile _t)
    {
        if (_t.getRow() < 0)
        {
            return;
        }
        if (_t.getRow() >= maxRow)
        {
            return;
        }
        if (_t.getCol() < 0)
        {
            return;
        }
        if (_t.getCol() >= maxCol)
        {
            return;
        }

        if (_t != null)
        {
            // Setting the status back to Normal unmarks the cell, so removeMatchedTiles leaves the
            // tile in place.
            tileStatusTable[_t.getRow(), _t.getCol()] = ETileStatus.Normal;
        }
    }


    void removeCrystalToBush(Tile _t)
    {
        ETileType rootType = _t.crystalOpenType;
        if (rootType == ETileType.Invalid)
        {
            return;
        }
        // Normal is saved as the fallback type before the tile takes the crystal's root type. The
        // effect shown is the bush effect for a Wire root and the virus-bush effect for any other
        // root.
        _t.saveTileTypeForce(ETileType.Normal);
        _t.SetTileType(rootType);

        ParticleSystem target = null;
        if (rootType == ETileType.Wire)
        {
            target = effectMgr.removeBush;
        }
        else
        {
            target = effectMgr.removeVirusBush;
        }

        effectMgr.ShowEffect(target, _t.transform.localPosition, 0);
		SoundManager.playGameSceneSound(EGameSceneSound.ObstacleBush);
    }

    public void removeNearTile(Tile _t)
    {
        int row = _t.getRow();
        int col = _t.getCol();

        // Offsets with Manhattan distance ≤ 1 are the tile's own cell plus its four orthogonal
        // neighbours.
        for (int cj = -1; cj < 2; cj++)
        {
            for (int ci = -1; ci < 2; ci++)
            {
                if (Mathf.Abs(cj) + Mathf.Abs(ci) > 1)
                {
                    continue;
                }

                string _key = makeHashKey(row + ci, col + cj);

                if (!tileTable.ContainsKey(_key))
                {
                    continue;
                }

                Tile _nt = tileTable[_key];

                // A near-breakable tile takes one hit. If it is removed, or is a mirror target, it
                // animates and scores by type: oil for viruses (a weak virus also sets
                // weakVirusAttacked) and stone for rock. If breakMirror succeeds instead, it only
                // restores the tile's animation and gives no score. continue then skips the
                // treasure and crystal handling.
                if (_nt.isTileCanBeNearBroken)
                {
                    if (isTileRemoved(_nt, EMovingDirection.Neutral) || _nt.getTileType() == ETileType.Mirror_Target)
                    {
                        _nt.eachTileAnimation();
                        int _score = 0;
                        if (_nt.getTileType() == ETileType.Virus || _nt.getTileType() == ETileType.WeakVirus)
                        {
                            _score = GameDataManager.scoreManager.score(EScoreAddType.RemoveOil);
                            if (_nt.getTileType() == ETileType.WeakVirus)
                            {
                                weakVirusAttacked = true;
                            }
                        }
                        else if (_nt.getTileType() == ETileType.Rock)
                        {
                            _score = GameDataManager.scoreManager.score(EScoreAddType.RemoveStone);
                        }
                        else if (breakMirror(_nt, false)) // Blue Rock : remove mirror but not add score!
                        {
                            _nt.restoreFromTileAnimation();
                        }

                        if (_score > 0)
                        {
                            pushScore(_nt, _score);
                        }
                        continue;
                    }
                }

                // Tiles that did not break here, including near-breakable ones that survived the
                // hit, can still open a treasure or turn a crystal into its bush.
                if (_nt.getTileType() == ETileType.Treasure)
                {
                    openTreasure(_nt);
                }
                else if (_nt.crystalOpenType != ETileType.Invalid)
                {
                    removeCrystalToBush(_nt);
                }
            }
        }
    }

    bool removeMatchedTiles()
	{
		bool willRemove = false;
		// Clears leftover score UI before any tile disappears.
		popAllScore(); // 점수를 표시할 수 있는 UI 가 남아 있다면 해제 
		
		int cnt = 0;
		
		Vector3 farOut = new Vector3(0f, 600f, 0f); // 제거되는 이펙트는 안보이도록 카메라 밖으로 던짐 
		
		// Sweeps the board column by column. Each marked cell is reset to Normal and counted even
		// if it has no tile, so the achievement count can include empty cells. Its tile, if any,
		// is reset, parked off camera, removed from tileTable and added to removedTileList. The
		// method returns true only if a tile object was removed.
		for (int col = 0; col < maxCol; col++)
		{
			for (int row = 0; row < maxRow; row++)
			{
				ETileStatus _s = tileStatus(row, col);
				if (_s > ETileStatus.Normal)
				{
					string _key = makeHashKey(row, col);
					if (tileTable.ContainsKey(_key))
					{
						Tile _t = tileTable[_key];
						
						// 제거 직전에 일들을 처리한다.
						_t.resetTile();
						_t.transform.localPosition = farOut;
						tileTable.Remove(_key);
						removedTileList.Add(_t);
						
						willRemove = true;
					}
					
					tileStatusTable[row, col] = ETileStatus.Normal;
					cnt++;
				}
			}
		}

        // Achievements are only counted while the game has not ended.
        if (GameManager.Instance.endingStatus == EGameEndingStatus.NotEnded)
        {
            AGAchievementManager.sharedManager.addValue(EAchievementType.BlockBust, cnt);
            AGAchievementManager.sharedManager.addValue(EAchievementType.BlockBustInOnePhase, cnt);
        }

        printTileStatus("after removeMatchedTiles");
		return willRemove;
	}
	
	#endregion
	
	#region MOVE_TILE

    Tile tileCanMoveDown(int _row, int _col) // 중력 방향에 따라서 옮겨질 타일이 준비되어 있는지를 반환한다.
    {
        // A tile is ready to fall only if its cell is on the board, its status is not below
        // Normal, a tile exists there and that tile may move down.
        if (_row < 0 || _row >= maxRow || _col < 0 || _col >= maxCol)
        {
            return null;
        }

        ETileStatus _s = tileStatus(_row, _col);
        if (_s < ETileStatus.Normal)
        {
            return null;
        }

        string _key = makeHashKey(_row, _col);
        if (!tileTable.ContainsKey(_key))
        {
            return null;
        }

        Tile _t = tileTable[_key];
        if (_t.isTileCanBeMoveDown == false)
        {
            return null;
        }

        return _t;
    }

    Tile tileCanMoveDownInUpperArea(int _row, int _col, EMovingDirection _dir) // 중력 방향의 반대를 더듬으면서 움직일 수 있는 타일이 있는지를 반환한다.
    {
        // Walks the line from the cell against gravity until _limit. For example, with
        // xGravityValue 1 and yGravityValue 0 starting at row 5, it checks rows 5, 4, … 0 and
        // stops at −1. It returns the first tile ready to fall, or null.
        int _start = (_dir == EMovingDirection.Horizontal) ? _row : _col;
        int _limit = -1;
        if (xGravityValue < 0)
            _limit = maxRow;
        if (yGravityValue < 0)
            _limit = maxCol;

        int _linePos = _start;
        while (_linePos != _limit)
        {
            int _row1 = (_dir == EMovingDirection.Horizontal) ? _linePos : _row;
            int _col1 = (_dir == EMovingDirection.Horizontal) ? _col : _linePos;

            Tile _t = tileCanMoveDown(_row1, _col1);
            if (_t != null)
            {
                return _t;
            }

            _linePos -= (xGravityValue + yGravityValue);
        }

        return null;
    }
    
    bool moveTilesDown()
	{
        // The scan starts at the board corner gravity points toward. It advances along the axis
        // across gravity and, at the end of each line, steps one line against gravity. For
        // example, with xGravityValue 1 it runs through the last row column by column, then the
        // row above, and so on, visiting every cell once so lower tiles settle before those above
        // them.
        int cur_row = (xGravityValue > 0) ? maxRow - 1 : 0;
        int cur_col = (yGravityValue > 0) ? maxCol - 1 : 0;
		int allindex = maxRow * maxCol;
		
		bool isMoved = false;
		for (int i = 0; i < allindex; i++)
		{
			Tile _t = tileCanMoveDown(cur_row, cur_col);
            if (_t != null && (_t.isMoving == false))
			{
				if (moveTileDownRecursive(_t, false)) // 이동
				{
					isMoved = true;
				}
			}

			// An empty cell whose line above is not filled is refilled. A new tile is made only
			// when the cell has no portal and no tile is waiting against gravity.
			if (isEmpty(cur_row, cur_col) && !lineFilled(cur_row, cur_col, gravityMovingDirection, false)){

                int portalID = portalIDThere(cur_row, cur_col);
				if (portalID <= 0 && tileCanMoveDownInUpperArea(cur_row, cur_col, gravityMovingDirection) == null) // 포탈, 중력 위쪽 영역에 준비된 타일이 없는 경우 타일 생성.
				{
					if (moveTileWithMaking (cur_row, cur_col)) {
						isMoved = true;
					}
				}
				else
				{
					// Otherwise, when portals exist, a tile found by findInPortalTile is pulled
					// out of tileTable. It is placed one step before this cell against gravity and
					// then moved into the cell, so it appears to exit the portal. The tile that
					// was behind the exit is found first and then dropped to fill the gap it left.
					if (portalObjectDic != null && portalObjectDic.Count > 0)
					{
						// PortalSearching
						Tile exitTile = findInPortalTile(cur_row, cur_col);
						Tile upperTile = null;
						
						if (exitTile != null)
						{
							CGLog.Normal("I'LL MOVE OUT " + exitTile.getRow() + ", " + exitTile.getCol());
							
                            upperTile = findUpperTile(exitTile.getRow(), exitTile.getCol(), xGravityValue, yGravityValue);
							
							string _key = makeHashKey(exitTile.getRow(), exitTile.getCol());
							tileTable.Remove(_key);
							
                            exitTile.SetTilePosition(cur_row - xGravityValue, cur_col - yGravityValue, false); // 중력에 맞추어 이전 열/행으로 이동 
                            moveTile(exitTile, xGravityValue, yGravityValue, true, true); // 중력에 맞추어 움직임
							
							PortalObject _o = portalObjectDic[makeHashKey(cur_row, cur_col)];
							if (_o != null)
							{
								_o.playPortalAnimation();
							}
						}
						printTileStatus("PORTAL JUMP : " + cur_row.ToString() + ", " + cur_col.ToString());
						
						if (upperTile != null)
						{
							if (upperTile.isMoving == false)
							{
								if (moveTileDownRecursive(upperTile, false)) // 이동
								{
									isMoved = true;
								}
							}
						}
						printTileStatus("RECURSIVE PORTAL DOWN");
					}
				}
			}
			cur_row += Mathf.Abs(yGravityValue);
			if (cur_row >= maxRow)
			{
				cur_row -= maxRow;
				cur_col -= yGravityValue;
			}
			
			cur_col += Mathf.Abs(xGravityValue); // 이동 방식에 맞추어 다음 대상을 선정한다.
			if (cur_col >= maxCol)
			{
				cur_row -= xGravityValue;
				cur_col -= maxCol;
			}
		}
		printTileStatus("moveTilesDown : " + isMoved + " / " + tileTable.Values.Count);
		
		return isMoved;
	}

    bool moveTileDownRecursive(Tile _t, bool _isNewTile)
    {
		// 이동이되었는지
        bool isMoved = false;
        // 재귀 대상이 되는 타일
        Tile _t2 = _t;

        // d pushes spawned tiles further off the board. It starts at 2 for a tile that is already
        // new, so the first spawn here does not overlap it.
        int d = (!_isNewTile) ? 0 : 2; // if newTile, start 2
		
        // lineEdge is set once, to the line of the first destination, and is passed to every
        // moveTile in this chain.
        int lineEdge = -100;
		
        for (int i = 0; i < 20; i++)
        {
            // A tile already moving is counted as moved and ends the chain.
            if (_t2.isMoving)
            {
                isMoved = true;
                break;
            }

            int _curRow = _t2.getRow();
            int _curCol = _t2.getCol();
            Vector2 vec2 = findNextMoveRowNcol(_t2);
            int _moveRow = (int)vec2.x;
            int _moveCol = (int)vec2.y;

            // The −1000 sentinel from findNextMoveRowNcol means there is no destination.
            if (_moveRow < maxRow * -1 && _moveCol < maxCol * -1) break;

            int _stepRow = _moveRow - _curRow;
            int _stepCol = _moveCol - _curCol;

            // A diagonal move into a cell where hasBlockCanDownInThere holds ends the chain.
            if (hasBlockCanDownInThere(_moveRow, _moveCol) && _stepRow * _stepCol != 0)
            {
                break;
            }

            if (lineEdge == -100)
            {
                lineEdge = (gravityMovingDirection == EMovingDirection.Vertical) ? _moveCol : _moveRow;
            }

            bool _diag = (_stepRow * _stepCol != 0) ? true : false;
			
			// 이동시킴
            moveTile(_t2, _stepRow, _stepCol, false, _diag, lineEdge);
            isMoved = true;

            // After each move, the tile behind the vacated cell (or one found by
            // findEmptyUpperTile) continues the chain. The loop is capped at 20 moves.
            if (isOnlyPassedArea(_curRow, _curCol, _moveRow, _moveCol))
                break;

            Tile _t3 = findUpperTile(_curRow, _curCol, _stepRow, _stepCol);
            if (_t3 == null)
            {
                _t3 = findEmptyUpperTile(_curRow, _curCol); // 이동으로 생긴 빈 자리
            }

            printTileStatus(_curRow.ToString() + "," + _curCol.ToString() + " moved to " + _moveRow + "," + _moveCol);
            if (_t3 != null)
            {
                _t2 = _t3;
            }
            else
            {
				// 새로운 타일의 자리도 찾지 못했음.
				
				if (_moveCol >= maxCol - 1 && yGravityValue < 0) break;
                if (_moveCol <= 0 && yGravityValue > 0) break;
                if (_moveRow >= maxRow - 1 && xGravityValue < 0) break;
                if (_moveRow <= 0 && xGravityValue > 0) break;
				
                bool upperEmpty = false;

                int _fakeRowMax = (xGravityValue < 0) ? maxRow : -1;
                int _fakeColMax = (yGravityValue < 0) ? maxCol : -1;

                // A new tile is spawned only if the line behind the vacated cell is open. The scan
                // walks against gravity until it leaves the board or the row and column extents in
                // minRowList, maxRowList, minColList and maxColList. Any cell where
                // canMakeNewTileUpper fails cancels the spawn.
                if (!lineFilled(_curRow, _curCol, gravityMovingDirection, true))
                {
                    upperEmpty = true;
                }

                int _varOrigin = (gravityMovingDirection == EMovingDirection.Vertical) ? _curCol : _curRow;
                int _tilePositionMax = _varOrigin;
                for (; ; )
                {
                    if (upperEmpty == false) break;

                    int _checkRow = (gravityMovingDirection == EMovingDirection.Horizontal) ? _tilePositionMax : _curRow;
                    int _checkCol = (gravityMovingDirection == EMovingDirection.Vertical) ? _tilePositionMax : _curCol;

                    if (_checkRow > maxRow || _checkRow < -1) break;
                    if (_checkCol > maxCol || _checkCol < -1) break;

                    if (_checkRow >= 0 && _checkRow < maxRow && _checkCol >= 0 && _checkCol < maxCol)
                    {
                        if (_checkRow > maxRowList[_checkCol] + 1 || _checkRow < minRowList[_checkCol] - 1)
                        {
                            break;
                        }
                        if (_checkCol > maxColList[_checkRow] + 1 || _checkCol < minColList[_checkRow] - 1)
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
					
                    if (!canMakeNewTileUpper(_checkRow, _checkCol))
                    {
                        upperEmpty = false;
                    }

                    _tilePositionMax -= (xGravityValue + yGravityValue);
                }
				
                if (upperEmpty == true) // 새로운 타일을 만든다.
                {
                    // Spawn position for xGravityValue 1: row −1−d, so −1 for the first tile and
                    // −3 for the next. For xGravityValue −1 it is maxRow+d. The column for
                    // y-gravity follows the same pattern.
                    int newTileRow = _curRow;

                    if (xGravityValue < 0)
                    {
                        newTileRow = _fakeRowMax + d;
                    }
                    if (xGravityValue > 0)
                    {
                        newTileRow = d * -1 + _fakeRowMax;
                    }

                    int newTileCol = _curCol;
                    if (yGravityValue < 0)
                    {
                        newTileCol = _fakeColMax + d;
                    }
                    if (yGravityValue > 0)
                    {
                        newTileCol = d * -1 + _fakeRowMax;
                    }

                    printTileStatus("MAKE TILE RECURSIVE AT " + newTileRow.ToString() + ", " + newTileCol.ToString());
                    Tile createdTile = makeNewTileWhileMoving(newTileRow, newTileCol, true);
                    if (createdTile == null)
                    {
                        break;
                    }

                    _t2 = createdTile;
                    d += 2; // 같은 프레임에서 만들어지는 타일이 겹치지 않도록 2줄의 여유를 준다.
                }
            } // finding new tile
        } // loop
        return isMoved;
    }
	#endregion

	#region FIND_TARGET

    Vector2 findNextMoveRowNcol(Tile _t)
    {
        // (−1000, −1000) is the sentinel for no move. The three tries use perpendicular offsets 0,
        // 1 and −1: straight along gravity first, then each diagonal.
        Vector2 result = new Vector2(-1000, -1000);
        if (_t == null)
        {
            return result;
        }

        for (int i = 0; i < 3; i++)
        {
            int _checkAbsolute = (i > 1) ? -1 : i;
            int _curRow = _t.getRow();
            int _curCol = _t.getCol();
            int _targetRow = (gravityMovingDirection == EMovingDirection.Horizontal) ? _curRow + xGravityValue : _curRow + _checkAbsolute;
            int _targetCol = (gravityMovingDirection == EMovingDirection.Vertical) ? _curCol + yGravityValue : _curCol + _checkAbsolute;

            // A portal in the way stops the search; moveTilesDown handles portal moves.
            if (portalIDThere(_targetRow, _targetCol) > 0)
            {
                break;
            }

            if (isEmpty(_targetRow, _targetCol, false))
            {
                if (_checkAbsolute == 0)
                {
                    // Going straight, the tile slides over consecutive empty cells for up to 20
                    // steps, stopping before a portal. A BLOCK tile also stops where
                    // basketSpriteDic has an entry for its current destination.
                    for (int j = 0; j < 20; j++)
                    {
                        int nextRow = _targetRow + xGravityValue;
                        int nextCol = _targetCol + yGravityValue;
                        if (!isEmpty(nextRow, nextCol, false))
                        {
                            break;
                        }
                        if (portalIDThere(nextRow, nextCol) > 0)
                        {
                            break;
                        }

                        string key = makeHashKey(_targetRow, _targetCol);
                        if (_t.getTileType() == ETileType.BLOCK && basketSpriteDic.ContainsKey(key))
                        {
                            break;
                        }

                        _targetRow = nextRow;
                        _targetCol = nextCol;
                    }

                    // It then backs off against gravity while the destination's status is Empty,
                    // so it never lands in a hole. If that brings it back to its own line
                    // position, there is no straight move.
                    for (int j = 0; j < 20; j++)
                    {
                        if (tileStatus(_targetRow, _targetCol) == ETileStatus.Empty)
                        {
                            _targetRow -= xGravityValue;
                            _targetCol -= yGravityValue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // 아래로 몹시 늘여트린 경우 도달한 곳이 아래 타일 자리이므로 제외시켜야 할 수 있다.

                    if ((_t.getRow() == _targetRow && gravityMovingDirection == EMovingDirection.Horizontal)
                        || (_t.getCol() == _targetCol && gravityMovingDirection == EMovingDirection.Vertical))
                    {
                        _targetRow = -1000;
                        _targetCol = -1000;
                    }
                }
                else
                {
                    // A diagonal slide is skipped when a tile directly above the destination can
                    // fall into it. It is also skipped when the whole line above is open, because
                    // tiles can still arrive from there. A cell at or below Boundary status closes
                    // the line and permits the slide. If the start of the line is already at or
                    // past _limit, for example row −1 under xGravityValue 1, the line counts as
                    // open.
                    int _upperRow = _targetRow - xGravityValue;
                    int _upperCol = _targetCol - yGravityValue;
                    if (tileCanMoveDown(_upperRow, _upperCol) != null)
                    {
                        continue;
                    }

                    bool _upperLineOpen = true;

                    int _limit = -1;
                    if (xGravityValue < 0)
                        _limit = maxRow;
                    if (yGravityValue < 0)
                        _limit = maxCol;

                    int _minDelta = (gravityMovingDirection == EMovingDirection.Vertical) ? _upperCol : _upperRow;
                    int _delta = _minDelta;
                    while (_delta != _limit)
                    {
                        if (_minDelta * (xGravityValue + yGravityValue) <= _limit * (xGravityValue + yGravityValue))
                            break;

                        int _checkRow = (gravityMovingDirection == EMovingDirection.Horizontal) ? _delta : _upperRow;
                        int _checkCol = (gravityMovingDirection == EMovingDirection.Vertical) ? _delta : _upperCol;

                        ETileStatus ts = tileStatus(_checkRow, _checkCol);
                        if (ts <= ETileStatus.Boundary)
                        {
                            _upperLineOpen = false;
                            break;
                        }

                        _delta -= (xGravityValue + yGravityValue);
                    }

                    if (_upperLineOpen)
                    {
                        continue;
                    }
                }

                // The chosen destination must have Normal status and differ from the tile's own
                // cell; the first try that passes wins.
                if (tileStatus(_targetRow, _targetCol) == ETileStatus.Normal)
                {
                    if (_targetRow != _t.getRow() || _targetCol != _t.getCol())
                    {
                        result.x = _targetRow;
                        result.y = _targetCol;
                        break;
                    }
                }
            }
        }

        return result;
    }

    bool isPassedArea(int _row, int _col)
    {
        // Off-board cells are never passed areas; only on-board cells with Empty status are.
        if (_row < 0 || _row >= maxRow || _col < 0 || _col >= maxCol)
        {
            return false;
        }

        if (tileStatus(_row, _col) == ETileStatus.Empty)
        {
            return true;
        }

        return false;
    }

	#endregion
}
