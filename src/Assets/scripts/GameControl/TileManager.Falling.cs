/*
 * Drives the falling and refilling of tiles on the board, plus the board-wide operations built on
 * the same state. It finds the tile that should fall into a gap (straight above, diagonally, or
 * out of a portal), spawns or recycles a tile just outside the spawn edge, and moves tiles while
 * keeping tileTable, which maps makeHashKey(row, col) to tiles, in step with their positions.
 * Walks follow the axis chosen by gravityMovingDirection and step by xGravityValue +
 * yGravityValue, subtracting that step to go against gravity. The spawn edge is -1, or maxRow or
 * maxCol when gravity is negative, and tileStatus, portalTable and the per-line min/max lists
 * bound every walk. The same state feeds marble drops, the search for a possible three-match hint,
 * the shuffle (started, finished after its animation, then counted down through tween callbacks by
 * shuffleCount) and virus spreading.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class TileManager : MonoBehaviour, IGameManager, IUserDataManager
{
	/// <summary>
	/// Returns the portal ID stored for a cell, or 0 when the stage has no portals, the coordinates
	/// are off the board, or the cell's status ranks below Normal. canMakeNewTileUpper treats any
	/// positive result as a reason not to spawn there.
	/// </summary>
	private int portalIDThere(int _row, int _col)
	{
		if (!GameManager.mapData.isPortalStage) return 0;
		if (_row < 0) return 0;
		if (_row >= maxRow) return 0;
		if (_col < 0) return 0;
		if (_col >= maxCol) return 0;
		if (tileStatus(_row, _col) < ETileStatus.Normal) return 0;
		return portalTable[_row, _col];
	}
	/// <summary>
	/// Looks for a tile that can fall into (_row, _col) from the three cells one step against
	/// gravity: straight above and the two diagonals.
	/// </summary>
	private Tile findUpperTile(int _row, int _col, int _xDelta, int _yDelta)
	{
		// t picks which lateral offset is tried first. The delta across gravity is negated, so a
		// delta of 1 starts the search at -1.
		int t = 0;
		if (xGravityValue != 0)
		{//가로
			if (_yDelta != 0)
			{
				t = _yDelta * -1;
			}
		}
		if (yGravityValue != 0)
		{//세로
			if (_xDelta != 0)
			{
				t = _xDelta * -1;
			}
		}
		
		Tile t2 = null;
		
		// target wraps into -1..1. With t = 0 the order is 0, 1, -1; with t = 1 it is 1, -1, 0;
		// with t = -1 it is -1, 0, 1.
		for (int i = t; i < t + 3; i++)
		{
			int target = i;
			if (target > 1)	target -= 3;
			
			// target goes on the axis across gravity, and a fixed step against gravity goes on the
			// gravity axis.
			int r = yGravityValue != 0 ? _row + target : _row - xGravityValue;
			int c = xGravityValue != 0 ? _col + target : _col - yGravityValue;
			
			t2 = tileCanMoveDown(r, c);
			if (t2 != null)
			{
				// r_t, c_t offsets the other coordinate by -target. nextMoveTileExists passes at
				// once for target 0 and otherwise requires that this cell hold neither a movable
				// tile nor an empty spot.
				int r_t = yGravityValue != 0 ? r : r - target;
				int c_t = xGravityValue != 0 ? c : c - target;
				
				bool nextTileExists = false;
				if (nextMoveTileExists(r_t, c_t, target)) nextTileExists = true;
				
				// A candidate that is already moving is rejected and the search goes on; if no
				// offset qualifies, t2 ends as null.
				if (nextTileExists && !t2.isMoving)
				{
					break;
				}
				t2 = null;
			}
		}
		
		return t2;
	}
	/// <summary>
	/// Walks against gravity from the cell just above (_row, _col) and returns the first registered
	/// tile on a Normal cell. Empty cells and Normal cells without a tile are skipped, and a
	/// Blocked cell stops the walk with null.
	/// </summary>
	private Tile findEmptyUpperTile(int _row, int _col)
	{
		int beginningUpperPoint = gravityMovingDirection == EMovingDirection.Horizontal ? (_row - xGravityValue) : (_col - yGravityValue);
		// endPoint is one step past the spawn edge: -1 for positive gravity, maxRow or maxCol for
		// negative gravity.
		int endPoint = -1;
		
		if (xGravityValue < 0) endPoint = maxRow;
		if (yGravityValue < 0) endPoint = maxCol;
		
		// A start already beyond the edge returns null; the != loop below would otherwise never
		// reach endPoint.
		if (beginningUpperPoint * (xGravityValue + yGravityValue) < endPoint * (xGravityValue + yGravityValue))
		{
			return null;
		}
		
		for (int i = beginningUpperPoint; i != endPoint; i -= (xGravityValue + yGravityValue))
		{
			int r = gravityMovingDirection == EMovingDirection.Horizontal ? i : _row;
			int c = gravityMovingDirection == EMovingDirection.Vertical ? i : _col;
			
			ETileStatus tileStatus_t = tileStatus(r, c);
			
			if (tileStatus_t == ETileStatus.Blocked)
			{
				return null;
			}
			else if (tileStatus_t == ETileStatus.Empty)
			{
				continue;
			}
			else if (tileStatus_t == ETileStatus.Normal)
			{
				string hashKey = makeHashKey(r, c);
				
				if (tileTable.ContainsKey(hashKey))
				{
					return tileTable[hashKey];
				}
			}
		}
		
		return null;
	}
	/// <summary>
	/// An offset of 0 is always accepted. Otherwise the cell must hold neither a tile that can move
	/// down nor count as empty under isEmpty's default rules.
	/// </summary>
	private bool nextMoveTileExists(int _row, int _col, int _upperValue)
	{
		if (_upperValue == 0) return true;
		
		Tile t = tileCanMoveDown(_row, _col);
		
		if (t != null) return false;
		
		if (isEmpty(_row, _col))
			return false;
		
		return true;
	}
	/// <summary>
	/// When (_row, _col) holds a positive portal ID, finds the cell marked with the matching
	/// negative ID and returns the tile that would come out of it. That is the tile on that cell if
	/// it can move down or, when the cell's status is Empty, the first movable tile on a Normal
	/// cell found walking against gravity from it.
	/// </summary>
	private Tile findInPortalTile(int _row, int _col)
	{
		if (_row >= maxRow || _col >= maxCol || _row < 0 || _col < 0)
		{
			return null;
		}
		
		int targetPortalID = portalTable[_row, _col];
		
		if (targetPortalID > 0)
		{
			int inPortalRow = -100;
			int inPortalCol = -100;
			
			// The out values stay at -100 when no cell carries the negative ID.
			findTargetPortalIn(targetPortalID, out inPortalRow, out inPortalCol);
			
			string key = makeHashKey(inPortalRow, inPortalCol);
			
			// Everything below needs a tileTable entry at the in-portal cell itself; without one
			// the result is null even if tiles lie further up.
			if (tileTable.ContainsKey(key))
			{
				Tile t = tileTable[key];
				
				if (t.isTileCanBeMoveDown) return t;
				
				ETileStatus status = tileStatus(inPortalRow, inPortalCol);
				
				if (status == ETileStatus.Empty)
				{
					int endPoint = -1;
					
					if (xGravityValue < 0) endPoint = maxRow;					
					if (yGravityValue < 0) endPoint = maxCol;
					
					int begin = gravityMovingDirection == EMovingDirection.Vertical ? inPortalCol : inPortalRow;
					
					// A Blocked cell ends the walk with null; cells without a qualifying tile are
					// passed over.
					for (int i = begin; i != endPoint; i -= (xGravityValue + yGravityValue))
					{
						int r = gravityMovingDirection == EMovingDirection.Horizontal ? i : inPortalRow;
						int c = gravityMovingDirection == EMovingDirection.Vertical ? i : inPortalCol;
						
						if (tileStatus(r, c) == ETileStatus.Blocked)
						{
							return null;
						}
						
						string hashKey = makeHashKey(r, c);
						
						if (tileTable.ContainsKey(hashKey))
						{
							Tile t2 = tileTable[hashKey];
							
							if (tileStatus(r, c) == ETileStatus.Normal && t2.isTileCanBeMoveDown)
							{						
								return t2;
							}
						}
					}
					
					
					return null;
				}
				else return null;
			}
			
			return null;
		}
		else
		{
			return null;
		}
	}
	/// <summary>
	/// Gets a tile for (_row, _col), reusing the first entry of removedTileList before creating one
	/// with makeOneTile.
	/// </summary>
	private Tile makeNewTileWhileMoving(int _row, int _col, bool _addToDic)
	{
		Tile newTile = null;
		
		if (removedTileList != null && removedTileList.Count > 0)
		{
			Tile recycledTile = removedTileList[0];
			
			removedTileList.Remove(recycledTile);
			
			// When the key is already taken, the recycled tile is still taken off the list and
			// returned, but it is neither repositioned nor registered.
			if (_addToDic)
			{
				string key = makeHashKey(_row, _col);
				if (!tileTable.ContainsKey(key))
				{
					recycledTile.SetTilePosition(_row, _col);
					tileTable.Add(key, recycledTile);
					
					// Only recycled tiles are added to newbieTileList here; tiles from makeOneTile
					// follow that method's own handling.
					newbieTileList.Add(recycledTile);
				}
			}
			else
				recycledTile.SetTilePosition(_row, _col);
			
			newTile = recycledTile;
		}
		else
			newTile = makeOneTile(_row, _col, _addToDic);
		
		return newTile;
	}
	/// <summary>
	/// The default passes true, so cells with Empty status never count as empty.
	/// </summary>
	private bool isEmpty(int _row, int _col)
	{
		return isEmpty(_row, _col, true);
	}	
	/// <summary>
	/// Decides whether a cell can receive a falling tile. An off-board cell counts as empty only on
	/// the side gravity comes from: with xGravityValue 1, row -1 is empty and row maxRow is not. An
	/// out-of-range row decides before the column is examined.
	/// </summary>
	private bool isEmpty(int _row, int _col, bool _returnFalseWhenStatusEmpty)
	{
		if (_row < 0 || _row >= maxRow)
		{
			if (_row * xGravityValue < 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else if (_col < 0 || _col >= maxCol)
		{
			if (_col * yGravityValue < 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		string key = makeHashKey(_row, _col);
		
		ETileStatus tileStatus_t = tileStatus(_row, _col);
		// A Normal cell with no registered tile is always empty.
		if (!tileTable.ContainsKey(key) && tileStatus_t == ETileStatus.Normal)
		{
			return true;
		}
		else if (tileStatus_t == ETileStatus.Empty && !_returnFalseWhenStatusEmpty)
		{
			if (xGravityValue < 0 && _row < minRowList[_col])
			{
				return false;
			}
			else if (xGravityValue > 0 && _row > maxRowList[_col])
			{
				return false;
			}
			
			if (yGravityValue < 0 && _col < minColList[_row])
			{
				return false;
			}
			else if (yGravityValue > 0 && _col > maxColList[_row])
			{
				return false;
			}
			
			return true;
		}
		else return false;
	}
	/// <summary>
	/// Reports whether a movable tile sits against gravity from (_row, _col) with only empty cells
	/// between them, scanning up to one past the line's bound.
	/// </summary>
	private bool hasBlockCanDownInThere(int _row, int _col)
	{
		int v = gravityMovingDirection == EMovingDirection.Vertical ? _col : _row;
		int endPoint = 0;
		
		if (xGravityValue > 0) endPoint = minRowList[_col] - 1;
		if (xGravityValue < 0) endPoint = maxRowList[_col] + 1;
		if (yGravityValue > 0) endPoint = minColList[_row] - 1;
		if (yGravityValue < 0) endPoint = maxColList[_row] + 1;
		
		// A start at or past that bound returns true at once. With xGravityValue 1 and
		// minRowList[_col] = 2, endPoint is 1, and a start at row 1 gives 1 <= 1.
		if (v * (xGravityValue + yGravityValue) <= endPoint * (xGravityValue + yGravityValue)) return true;
		
		for (int i = v; i != endPoint; i -= (xGravityValue + yGravityValue))
		{
			int r = (gravityMovingDirection == EMovingDirection.Horizontal) ? i : _row;
			int c = (gravityMovingDirection == EMovingDirection.Vertical) ? i : _col;
			
			// The false flag lets Empty-status cells inside the line's bounds be skipped as gaps;
			// the first cell that is neither empty nor movable ends the scan with false.
			if (isEmpty(r, c, false))
			{
				continue;
			}
			else if (tileCanMoveDown(r, c) != null)
			{
				return true;
			}
			else
			{
				break;
			}
		}
		
		return false;
	}
	/// <summary>
	/// True when every cell strictly between the before and after positions, stepping with gravity,
	/// is a passed area. Adjacent positions give an empty range and return true.
	/// </summary>
	private bool isOnlyPassedArea(int _beforeRow, int _beforeCol, int _afterRow, int _afterCol)
	{
		int beginning = gravityMovingDirection == EMovingDirection.Vertical ? (_beforeCol + yGravityValue) : (_beforeRow + xGravityValue);
		int end = gravityMovingDirection == EMovingDirection.Vertical ? _afterCol : _afterRow;
		
		for (int i = beginning; i != end; i += (xGravityValue + yGravityValue))
		{
			int r = gravityMovingDirection == EMovingDirection.Horizontal ? i : _beforeRow;
			int c = gravityMovingDirection == EMovingDirection.Vertical ? i : _beforeCol;
			
			if (!isPassedArea(r, c)) return false;
		}
		
		return true;
	}
	/// <summary>
	/// Spawns a tile just off the board above (_row, _col) and lets it fall. This happens only if
	/// every cell from (_row, _col) out to the edge could take a new tile and the line is not
	/// already filled.
	/// </summary>
	private bool moveTileWithMaking(int _row, int _col)
	{
		int v = gravityMovingDirection == EMovingDirection.Vertical ? _col : _row;
		
		int endPoint = -1;
		
		if (xGravityValue < 0) endPoint = maxRow;
		if (yGravityValue < 0) endPoint = maxCol;
		
		for (int i = v; i != endPoint; i -= (xGravityValue + yGravityValue))
		{
			int r = gravityMovingDirection == EMovingDirection.Horizontal ? i : _row;
			int c = gravityMovingDirection == EMovingDirection.Vertical ? i : _col;
			
			if (!canMakeNewTileUpper(r, c))
			{
				return false;
			}
			
			// With _checkObstacle true, a Blocked cell on the spawn side of (_row, _col) makes
			// lineFilled report the line as filled, which also cancels the spawn.
			if (lineFilled(_row, _col, gravityMovingDirection, true, true))
			{
				return false;
			}
		}
		
		// The new tile starts at -1 or at maxRow/maxCol, outside the board on the spawn side, and
		// is registered under that key before moveTileDownRecursive carries it in.
		int rowOfNewTile = xGravityValue < 0 ? maxRow : -1;
		int colOfNewTile = yGravityValue < 0 ? maxCol : -1;
		
		int target_row = gravityMovingDirection == EMovingDirection.Horizontal ? rowOfNewTile : _row;
		int target_col = gravityMovingDirection == EMovingDirection.Vertical ? colOfNewTile : _col;
		
		Tile t = makeNewTileWhileMoving(target_row, target_col, true);
		
		if (t == null) return false;
		
		moveTileDownRecursive(t, true);
		
		return true;
	}
	private bool lineFilled(int _row, int _col, EMovingDirection _dir, bool _statusCheck)
	{
		return lineFilled(_row, _col, _dir, _statusCheck, false);
	}
	/// <summary>
	/// Reports whether the line through (_row, _col) has a tile on every cell between its min and
	/// max bounds; the line is the column for Horizontal and the row for Vertical. Off-board lines
	/// count as filled.
	/// </summary>
	private bool lineFilled(int _row, int _col, EMovingDirection _dir, bool _statusCheck, bool _checkObstacle)
	{
		if (_dir == EMovingDirection.Horizontal && (_col < 0 || _col >= maxCol)) return true;
		if (_dir == EMovingDirection.Vertical && (_row < 0 || _row >= maxRow)) return true;
		
		int begin = _dir == EMovingDirection.Horizontal ? minRowList[_col] : minColList[_row];
		int end = _dir == EMovingDirection.Horizontal ? maxRowList[_col] : maxColList[_row];
		
		bool result = true;
		
		bool portalOutExists = false;
		
		// Looks for a positive portal entry strictly against gravity from (_row, _col) inside the
		// line. Finding one makes the missing-tile test below be skipped, so the result is true.
		if (portalObjectDic != null && portalObjectDic.Values.Count > 0)
		{
			int target = _dir == EMovingDirection.Horizontal ? _row : _col;
			int endPoint = 0;
			
			if (xGravityValue < 0) endPoint = maxRowList[_col] + 1;
			if (xGravityValue > 0) endPoint = minRowList[_col] - 1;
			if (yGravityValue < 0) endPoint = maxColList[_row] + 1;
			if (yGravityValue > 0) endPoint = minColList[_row] - 1;
			
			for (int i = target; i != endPoint; i -= (xGravityValue + yGravityValue))
			{
				if (target * (xGravityValue + yGravityValue) < endPoint * (xGravityValue + yGravityValue)) break;
				
				int r = _dir == EMovingDirection.Horizontal ? i : _row;
				int c = _dir == EMovingDirection.Horizontal ? _col : i;
				
				if (portalTable[r, c] > 0)
				{
					if ((xGravityValue != 0 && _row * xGravityValue > r * xGravityValue) || (yGravityValue != 0 && _col * yGravityValue > c * yGravityValue))
					{
						portalOutExists = true;
						break;
					}
				}
			}
		}
		CGLog.Normal("lineFilled: from " + begin + " to " + end + " / " + _row + ", " + _col);
		for (int i = begin; i <= end; i++)
		{
			int r = _dir == EMovingDirection.Horizontal ? i : _row;
			int c = _dir == EMovingDirection.Horizontal ? _col : i;
			
			string key = makeHashKey(r, c);
			
			// 장애물 앞은 타일로 채워져있다고 가정.
			if (_checkObstacle && tileStatus(r, c) == ETileStatus.Blocked)
			{
				if ((xGravityValue != 0 && r * xGravityValue < _row * xGravityValue)
				    || (yGravityValue != 0 && c * yGravityValue < _col * yGravityValue))
				{
					result = true;
					break;
				}
			}
			
			// With _statusCheck, a missing tile only counts on a Normal cell, so holes of other
			// statuses are ignored. Without it, any missing tile makes the line unfilled.
			if (!tileTable.ContainsKey(key) && !portalOutExists)
			{
				ETileStatus t = tileStatus(r, c);
				
				if (!_statusCheck || t == ETileStatus.Normal)
				{
					result = false;
				}
				
				if (!result) break;
			}
		}
		
		return result;
	}
	/// <summary>
	/// A cell can take a spawned tile when it is empty (Empty status allowed within bounds) or a
	/// passed area, and it holds no positive portal ID.
	/// </summary>
	private bool canMakeNewTileUpper(int _row, int _col)
	{
		if (!isEmpty(_row, _col, false) && !isPassedArea(_row, _col))
		{
			return false;
		}
		
		int portalID = portalIDThere(_row, _col);
		
		if (portalID > 0) return false;
		
		return true;
	}
	/// <summary>
	/// For each marble ID on the map, drops as many marbles as readyRemoveCount gives. IDs with no
	/// data, no on-map count, nothing ready or already cleared are skipped, and marbleMake is told
	/// once per marble.
	/// </summary>
	private void makeNewMarble()
	{
		List<int> allMarbleID = GameManager.mapData.allMarbleIndex;
		
		if (allMarbleID == null || allMarbleID.Count <= 0) return;
		
		foreach (int marbleID in allMarbleID)
		{
			MarbleData marbleData = GameDataManager.Instance.getMarbleData(marbleID);
			
			if (marbleData == null)
			{
				continue;
			}
			
			if (marbleData.onMapCount <= 0) continue;
			
			int numberWillBeMade = GameManager.Instance.readyRemoveCount(marbleData.marbleID);
			
			if (numberWillBeMade <= 0) continue;
			
			if (GameManager.Instance.isMarbleCleared(marbleData.marbleID)) continue;
			
			for (int i = 0; i < numberWillBeMade; i++)
			{
				makeOneMarble(marbleData);
				GameManager.Instance.marbleMake(marbleData.marbleID, 1);
			}
		}
	}
	/// <summary>
	/// Marks a tile as carrying the marble by setting its BlockID, then flies a sprite to it.
	/// Eligible tiles are registered, have a BlockID below 0 and have no basket sprite under their
	/// key.
	/// </summary>
	private void makeOneMarble(MarbleData _data)
	{
		List<StCoordData> makingList = _data.newMarbleDropMap;
		Tile targetTile = null;
		
		if (makingList == null || makingList.Count <= 0)
		{
			CGLog.Warning("JUST RANDOM");
			// Without a drop map, up to 20 random cells are tried, accepting only Normal tiles or
			// types strictly between ItemBoxMin and ItemBoxMax. If all 20 fail, nothing is marked
			// and no sprite is made.
			for (int i = 0; i < 20; i++)
			{
				int row = Random.Range(0, maxRow);
				int col = Random.Range(0, maxCol);
				string hashKey = makeHashKey(row, col);
				
				if (tileTable.ContainsKey(hashKey) && tileTable[hashKey].BlockID < 0 && !basketSpriteDic.ContainsKey(hashKey))
				{
					targetTile = tileTable[hashKey];
					
					if (targetTile.getTileType() == ETileType.Normal || 
					    (targetTile.getTileType() > ETileType.ItemBoxMin &&
					 targetTile.getTileType() < ETileType.ItemBoxMax))
					{
						targetTile.BlockID = _data.marbleID;
						break;
					}
					targetTile = null;
				}		
			}
		}
		else
		{
			string message = "IN THERE: ";
			
			foreach (StCoordData data in makingList)
			{
				message += data.row + "," + data.col + "/ ";
			}
			CGLog.Warning(message);
			
			// With a drop map, up to 20 random entries are tried. A one-entry map stops after the
			// first miss, because every retry would pick that same entry.
			for (int i = 0; i < 20; i++)
			{
				int keyIndex = Random.Range(0, makingList.Count);
				
				StCoordData coordData = makingList[keyIndex];
				
				string hashKey = makeHashKey(coordData.row, coordData.col);
				
				if (tileTable.ContainsKey(hashKey) && tileTable[hashKey].BlockID < 0 && !basketSpriteDic.ContainsKey(hashKey))
				{
					targetTile = tileTable[hashKey];
					
					tileTable[hashKey].BlockID = _data.marbleID;
					
					break;
				}
				else if (makingList.Count < 2)
				{
					break;
				}
			}
		}
		
		if (targetTile != null)
		{
			// The sprite name uses the marble ID plus one, so ID 0 uses suffix 1.
			string spriteName = "ingredient_" + (_data.marbleID + 1).ToString();
			
			UISprite tempMarble = NGUITools.AddSprite(tileBoard, atlas, spriteName);
			tempMarble.MakePixelPerfect();			
			tempMarble.transform.localPosition = new Vector3(0, 380, 0);
			
			Vector3 targetPos = targetTile.transform.localPosition;
			
			float distance = Vector3.Distance(targetPos, tempMarble.transform.localPosition);
			
			// Duration grows with distance: a tile 500 units from the start point (0, 380) gets
			// 0.4 seconds. marbleAnimationEnded destroys the sprite when the tween ends; BlockID
			// was already set before the flight.
			TweenPosition tp = TweenPosition.Begin(tempMarble.gameObject, distance * 0.0008f, targetPos);
			
			tp.method = UITweener.Method.EaseOut;
			
			tp.eventReceiver = this.gameObject;
			tp.callWhenFinished = "marbleAnimationEnded";
		}
	}
	private void marbleAnimationEnded(TweenPosition _move)
	{
		Destroy(_move.transform.gameObject);
	}
	/// <summary>
	/// Logs the board as text when usePrintTileStatus is on. Lines are columns from maxCol*2-1 down
	/// to 0, and off-board columns show any registered tile, else "_". Cells print C, c, B or the
	/// tile's color number, X for Blocked, - for Empty and _ for no tile, then the row and the
	/// column's last digit.
	/// </summary>
	private void printTileStatus(string _start)
	{
		if (!usePrintTileStatus) return;
		
		string result = _start + "\n";
		result += "---------------------------------------------\n";
		
		for (int i = 0; i < maxCol * 2; i++)
		{
			result += (maxCol * 2 - i - 1).ToString() + "\t\t";
			for (int j = 0; j < maxRow; j++)
			{
				int row = j;
				int col = maxCol * 2 - i - 1;
				
				string key = makeHashKey(row, col);
				
				Tile t = null;
				
				if (tileTable.ContainsKey(key))
				{
					t = tileTable[key];
				}
				
				string str = string.Empty;
				
				if (t != null)
				{
					if (t.DwarfID > 0 && t.getTileType() == ETileType.DWARF) str = "C";
					else if (t.DwarfID < 0 && t.getTileType() == ETileType.ClosedCrown) str = "c";
					else if (t.TimeBombID > 0 && t.getTileType() == ETileType.TimeBomb) str = "B";
					else str = ((int)t.getTileColor()).ToString();
				}
				else if (row >= maxRow || col >= maxCol) str = "_";
				else if (tileStatus(row, col) == ETileStatus.Blocked) str = "X";
				else if (tileStatus(row, col) == ETileStatus.Empty) str = "-";
				else if (!tileTable.ContainsKey(key)) str = "_";
				else str = "~";
				
				result += str + " / " + row.ToString() + "," + (col%10).ToString() + " | ";
			}
			result += "\n";
		}
		
		result += "---------------------------------------------\n";
		
		CGLog.Normal(result);
	}
	/// <summary>
	/// Logs each cell's status as its integer value, or x for statuses below Normal, highest column
	/// first. Unlike printTileStatus it is not gated by usePrintTileStatus.
	/// </summary>
	private void printList(string _start)
	{
		string r = _start + "\n";
		for (int k = 0; k < maxRow; k++)
		{
			r += "-";
		}
		r += "\n";
		for (int i = 0; i < maxCol; i++)
		{
			for (int j = 0; j < maxRow; j++)
			{
				ETileStatus t = tileStatus(j, maxCol - i - 1);
				if (t < ETileStatus.Normal)
				{
					r += "x";
					continue;
				}
				r += ((int)t).ToString();
			}
			r += "\n";
		}
		for (int k = 0; k < maxRow; k++)
		{
			r += "-";
		}
		r += "\n";
		
		CGLog.Normal(r);
	}
	/// <summary>
	/// Finds the cell whose portal entry equals the negative of _targetID. break leaves only the
	/// row loop, so with several matches the one in the highest column is returned. An ID of 0 or
	/// less, or no match, leaves -100, -100.
	/// </summary>
	private void findTargetPortalIn(int _targetID, out int _row, out int _col)
	{
		_row = -100;
		_col = -100;
		
		if (_targetID <= 0) return;
		
		for (int col = 0; col < maxCol; col++)
		{
			for (int row = 0; row < maxRow; row++)
			{
				if (portalTable[row, col] == _targetID * -1)
				{
					_row = row;
					_col = col;
					break;
				}
			}
		}
	}
	private void moveTile(Tile _t, int _xValue, int _yValue, bool _isSwitch, bool _isLinearMove)
	{
		moveTile(_t, _xValue, _yValue, _isSwitch, _isLinearMove, 0);
	}
	/// <summary>
	/// Moves a tile by (_xValue, _yValue) and updates tileTable. For a fall, deltaValue is the
	/// tile's distance from _topValue along the gravity axis: with Vertical gravity, _topValue 0
	/// and the tile at column 5, it is 5. Linear moves pass 0.
	/// </summary>
	private void moveTile(Tile _t, int _xValue, int _yValue, bool _isSwitch, bool _isLinearMove, int _topValue)
	{
		int row = _t.getRow();
		int col = _t.getCol();
		
		int deltaValue = 0;
		
		if (!_isLinearMove)
		{
			deltaValue = gravityMovingDirection == EMovingDirection.Vertical ? 
				Mathf.Abs(_topValue - col) : Mathf.Abs(_topValue - row);
		}
		
		_t.readyToMove(_xValue, _yValue, _isSwitch, _isLinearMove, deltaValue);
		
		_t.moveTile(_xValue, _yValue, false);
		
		// The new key is assigned, not added, so it replaces whatever was registered there.
		tileTable[makeHashKey(row + _xValue, col + _yValue)] = _t;
		
		// In a switch the old key is not removed; it keeps pointing at this tile until another
		// write replaces it.
		if (!_isSwitch)
		{
			tileTable.Remove(makeHashKey(row, col));
		}
	}
	/// <summary>
	/// Returns a hint list for a possible move. With _bombIncluded, the first tile whose
	/// isTileBombCanShoot(true) is true is returned alone.
	/// </summary>
	public List<Tile> tilesCanBeMatched(bool _bombIncluded)
	{
		List<Tile> tileCanBeMatched = new List<Tile>();
		foreach(Tile t in tileTable.Values)
		{
			ETileType tileType = t.getTileType();
			
			if (t.isTileBombCanShoot(true) && _bombIncluded)
			{
				tileCanBeMatched.Add(t);
				return tileCanBeMatched;
			}
		}
		
		// Scans lines for enum value 1 (bounded by the map's column count) and then value 2 (row
		// count), from a random line with wraparound. With bound 7 and start 4 the order is 4, 5,
		// 6, 0, 1, 2, 3, and the first line with a hint ends the search.
		for (int i = 1; i <= 2; i++)
		{
			int bound = 0;
			if (i == 1)
			{
				bound = GameManager.mapData.getCol();
			}
			else if (i == 2)
			{
				bound = GameManager.mapData.getRow();
			}
			else return null;
			
			int startPoint = Random.Range(0, bound);
			
			for (int j = startPoint; j < startPoint + bound; j++)
			{
				int lineNumber = j % bound;
				
				if (setTilesCanBeMatchedInOneLine(tileCanBeMatched, (EMovingDirection)i, lineNumber)) break;
			}
			
			if (tileCanBeMatched.Count > 0) break;
		}
		
		return tileCanBeMatched;
	}
	/// <summary>
	/// Collects a hint list from every line in both directions, taking the directions in random
	/// order and each direction's lines from a random start; the result is empty if no line yields
	/// one.
	/// </summary>
	private List<List<Tile>> allTileListsCanBeMatched()
	{
		List<List<Tile>> allTileCanBeMatchedList = new List<List<Tile>>();
		int _start = Random.Range(0, 2);
		for (int i = 0; i < 2; i++)
		{
			EMovingDirection dir = EMovingDirection.Horizontal;
			
			if (_start == 0 && i == 1) dir = EMovingDirection.Vertical;
			else if (_start == 1 && i == 0) dir = EMovingDirection.Vertical;
			
			int bound = dir == EMovingDirection.Horizontal ? maxCol : maxRow;
			int startPoint = Random.Range(0, bound);
			
			for (int j = startPoint; j < startPoint + bound; j++)
			{
				int lineNumber = j % bound;
				
				List<Tile> ll = new List<Tile>();
				if (setTilesCanBeMatchedInOneLine(ll, dir, lineNumber) && ll.Count >= 2) allTileCanBeMatchedList.Add(ll);
			}
		}
		return allTileCanBeMatchedList;
	}
	/// <summary>
	/// Searches one line for a start tile that yields a three-tile match and puts the result at the
	/// front of _canBeMatched as [pre, third, first, second]; the two Insert calls after the Adds
	/// give that order. Start positions stop one short of the last index, since the partner sits at
	/// +1.
	/// </summary>
	private bool setTilesCanBeMatchedInOneLine(List<Tile> _canBeMatched, EMovingDirection _d, int _number)
	{
		int bound = 0;
		if (_d == EMovingDirection.Horizontal) bound = GameManager.mapData.getRow() - 1;
		else if (_d == EMovingDirection.Vertical) bound = GameManager.mapData.getCol() - 1;
		else return false;
		for (int i = 0; i < bound; i++)
		{
			int r = _d == EMovingDirection.Horizontal ? i : _number;
			int c = _d == EMovingDirection.Vertical ? i : _number;		
			string hashKey = makeHashKey(r, c);
			
			if (tileTable.ContainsKey(hashKey))
			{
				Tile[] tiles = tilesCanbeMatchedWithStartTile(tileTable[hashKey], _d);
				if (tiles != null)
				{
					_canBeMatched.Add(tiles[0]);
					_canBeMatched.Add(tiles[1]);
					_canBeMatched.Insert(0, tiles[3]);
					_canBeMatched.Insert(1, tiles[2]);
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// From _t, looks for a move that completes three of one color along _d and returns [first,
	/// second, third, tile in the completing cell] or null. make3TileList accepts a third tile only
	/// if it matches second's color, can be matched and is not a Wire.
	/// </summary>
	private Tile[] tilesCanbeMatchedWithStartTile(Tile _t, EMovingDirection _d)
	{
		if (_t == null || !_t.IsTileCanBeMatched) return null;
		int x = _d == EMovingDirection.Horizontal ? 1 : 0;
		int y = _d == EMovingDirection.Vertical ? 1 : 0;
		
		Tile first = _t;
		
		string hashKey = makeHashKey(_t.getRow() + x, _t.getCol() + y);
		if (!tileTable.ContainsKey(hashKey))  return null;
		Tile second = tileTable[hashKey];
		if (!second.IsTileCanBeMatched) return null;
		
		Tile pre = null;
		// Two adjacent tiles share a color: try around the cell before first, then around the cell
		// after second.
		if (first.getTileColor() == second.getTileColor())
		{
			bool _startNow = false;
			// The cell before first must hold a tile that can move down. With no tile there, or an
			// immovable one, the front side is skipped.
			string hashKey2 = makeHashKey(_t.getRow() - x, _t.getCol() - y);
			if (tileTable.ContainsKey(hashKey2))
			{
				pre = tileTable[hashKey2];
				if (!pre.isTileCanBeMoveDown)
				{
					_startNow = true;
				}
			}
			else
			{	
				_startNow = true;
			}
			
			for (int i = 0; i < 3; i++)
			{
				if (_startNow)
					break;
				
				// Across the three iterations the offsets are -1, -2, -1 along the line and -1, 0,
				// +1 across it. For Horizontal with first at (3, 4), that gives (2, 3), (1, 4),
				// (2, 5).
				int multiplier = ((i % 2 + 1) * (-1));
				int _x = x == 0 ? i - 1 : multiplier;
				int _y = y == 0 ? i - 1 : multiplier;
				
				string hashKey3 = makeHashKey(first.getRow() + _x, first.getCol() + _y);				
				
				Tile[] ll = make3TileList(first, second, hashKey3, pre);
				
				if (ll != null) return ll;
			}
			
			// The cell after second must hold a movable tile, else the result is null. The same
			// three candidates are then tried on that side, measured from second with +1, +2, +1.
			hashKey2 = makeHashKey(_t.getRow() + x * 2, _t.getCol() + y * 2);
			if (tileTable.ContainsKey(hashKey2))
			{
				pre = tileTable[hashKey2];
				if (!pre.isTileCanBeMoveDown) return null;
			}
			else
			{
				return null;
			}
			
			for (int i = 0; i < 3; i++)
			{
				int multiplier = ((i % 2 + 1));
				int _x = x == 0 ? i - 1 : multiplier;
				int _y = y == 0 ? i - 1 : multiplier;
				
				string hashKey3 = makeHashKey(second.getRow() + _x, second.getCol() + _y);				
				
				Tile[] ll = make3TileList(first, second, hashKey3, pre);
				if (ll != null) return ll;
			}
		}
		else
		{
			// One-cell gap: first and the tile two steps on must share a color, and the tile in
			// the gap must be able to move down.
			hashKey = makeHashKey(_t.getRow() + x * 2, _t.getCol() + y * 2);
			if (!tileTable.ContainsKey(hashKey)) return null;
			second = tileTable[hashKey];
			
			if (first.getTileColor() != second.getTileColor() || !second.IsTileCanBeMatched) return null;
			
			string hashKey2 = makeHashKey(_t.getRow() + x, _t.getCol() + y);
			if (tileTable.ContainsKey(hashKey2))
			{
				pre = tileTable[hashKey2];
				if (!pre.isTileCanBeMoveDown) return null;
			}
			else
			{
				return null;
			}
			
			for (int i = 0; i < 2; i++)
			{
				// Only the two side neighbors of the gap are tried: +1 along the line, with -1 and
				// then +1 across it.
				int _x = x == 0 ? i * 2 - 1 : 1;
				int _y = y == 0 ? i * 2 - 1 : 1;
				
				string hashKey3 = makeHashKey(first.getRow() + _x, first.getCol() + _y);
				
				Tile[] ll = make3TileList(first, second, hashKey3, pre);
				
				if (ll != null) return ll;
			}
		}
		
		return null;
	}
	/// <summary>
	/// Builds the four-entry result from a third key. It returns null when the key is empty,
	/// unregistered, or its tile fails the checks.
	/// </summary>
	private Tile[] make3TileList(Tile _first, Tile _second, string _thirdKey, Tile _preThird)
	{
		if (_thirdKey == null || _thirdKey.Equals(string.Empty)) return null;
		if (!tileTable.ContainsKey(_thirdKey)) return null;
		
		Tile target = tileTable[_thirdKey];
		
		if (_second.getTileColor() != target.getTileColor() || !target.IsTileCanBeMatched || target.getTileType() == ETileType.Wire)
		{
			return null;
		}
		
		Tile[] result = new Tile[4];
		result[0] = _first;
		result[1] = _second;
		result[2] = target;
		result[3] = _preThird;
		
		return result;
	}
	private void shuffleAllTile()
	{
		shuffleAllTile(false, false);
	}
	/// <summary>
	/// Starts a shuffle by playing the sound, counting the achievement, setting the status to
	/// Shuffling and starting the intro animation; no tile moves here.
	/// </summary>
	private void shuffleAllTile(bool _bombShuffle, bool _isUsingItem = false)
	{
		sound.playSound(EGameSceneSound.Shuffle);
		
		AGAchievementManager.sharedManager.addValue(EAchievementType.ShuffleInOnePhase, 1);
		printTileStatus("BEFORE SHUFFLE");
		
		GameManager.Instance.gameStatus = EGameStatus.Shuffling;
		
		shuffleAnimationObject.gameObject.SetActive(true);
		shuffleAnimationObject.isItemShuffle = _isUsingItem;
		shuffleAnimationObject.introAnimation(this.gameObject, _bombShuffle);
	}
	/// <summary>
	/// Hides the shuffle animation and gathers every registered, movable tile on a cell of Normal
	/// status or above. Tile types other than Normal are gathered only for a bomb shuffle, and a
	/// skipped tile on a status above Normal is logged as an error.
	/// </summary>
	private void shuffleAnimationEnded(bool _bombShuffle)
	{
		shuffleAnimationObject.gameObject.SetActive(false);
		
		List<Tile> targets = new List<Tile>();
		for (int u = 0; u < maxCol; u++)
		{
			for (int r = 0; r < maxRow; r++)
			{
				string hashKey = makeHashKey(r, u);
				if (tileStatus(r, u) >= ETileStatus.Normal && tileTable.ContainsKey(hashKey))
				{
					Tile t = tileTable[hashKey];
					if (t.isTileCanBeMoveDown && (t.getTileType() == ETileType.Normal || _bombShuffle))
					{
						targets.Add(t);
					}
					else
					{
						if (tileStatus(r, u) > ETileStatus.Normal)
						{
							CGLog.Error("ERROR SITUATION");
						}
					}
				}
			}
		}
		
		shuffleAllTile(targets);
	}
	/// <summary>
	/// Rearranges the given tiles among their own cells; an empty list returns before
	/// continuousShuffleCount is raised.
	/// </summary>
	private void shuffleAllTile(List<Tile> _targetTiles)
	{
		if (_targetTiles == null || _targetTiles.Count <= 0) return;
		
		continuousShuffleCount++;
		
		// All targets are unregistered and their cells marked WillBeShuffled before any tile is
		// placed. The pool of free cells then holds exactly one cell per tile, so each tile finds
		// a place.
		foreach (Tile item in _targetTiles)
		{
			string hashKey = makeHashKey(item.getRow(), item.getCol());
			tileTable.Remove(hashKey);
			
			tileStatusTable[item.getRow(), item.getCol()] = ETileStatus.WillBeShuffled;
		}
		
		foreach (Tile t in _targetTiles)
		{
			shuffleStart(t);
		}
		
		printTileStatus("AFTER SHUFFLE");
		
		remakeTileCannotBeMatched();
	}
	/// <summary>
	/// Puts a tile on a random WillBeShuffled cell, registers it, and sets that cell back to
	/// Normal, which takes it out of the pool. It then tweens the tile to its new position.
	/// </summary>
	private void shuffleStart(Tile _t)
	{
		Vector2 r = makeRandomRowNColForShuffle();
		_t.SetRowNCol((int)r.x, (int)r.y);
		
		string _hashKey = makeHashKey(_t.getRow(), _t.getCol());
		tileTable.Add(_hashKey, _t);
		
		tileStatusTable[_t.getRow(), _t.getCol()] = ETileStatus.Normal;
		
		Vector3 targetPosition = Utility.PositionWithRowNCol(_t.getRow(), _t.getCol());
		
		float distance = Vector3.Distance(targetPosition, _t.transform.localPosition);
		
		// Duration is the square root of the distance times 0.04, scaled by a random factor. 400
		// units give 0.8 s, which becomes 0.56 to 1.2 s.
		float duration = Mathf.Sqrt(distance) * 0.04f;
		float ra = Random.Range(0.7f, 1.5f);
		duration *= ra;
		
		TweenPosition tp = TweenPosition.Begin(_t.gameObject, duration, targetPosition);
		
		tp.method = UITweener.Method.EaseOut;
		
		tp.callWhenFinished = "shuffleEnded";
		tp.eventReceiver = this.gameObject;
		
		// shuffleCount only counts tiles that actually have to travel.
		if (distance > 0) shuffleCount++;
	}
	/// <summary>
	/// When the counter reaches zero while the status is still Shuffling, the status becomes
	/// Stopped and tileMoveEnded runs; later callbacks find the status changed.
	/// </summary>
	private void shuffleEnded(TweenPosition _move)
	{
		shuffleCount--;
		if (shuffleCount <= 0 && GameManager.Instance.gameStatus == EGameStatus.Shuffling)
		{
			GameManager.Instance.gameStatus = EGameStatus.Stopped;
			tileMoveEnded();
			
			printTileStatus("SHUFFLE ENDED");
		}
	}

	//바이러스 퍼트리기
	private bool spreadVirusIfPossible(bool _weakVirus)
	{	
		// After the game has ended nothing spreads.
		if(GameManager.Instance.endingStatus != EGameEndingStatus.NotEnded)
				return false;
		
		bool virusSpreaded = false;
		
		ETileType virusType = _weakVirus ? ETileType.WeakVirus : ETileType.Virus;
		List<Tile> allVirus = makeRandomTiles(-1, virusType);
		
		// null일 경우 확산시킬 바이러스를 찾지 못한 경우
		if (allVirus == null) return false;
		
		// A pending weakVirusAttacked flag cancels one weak-virus spread and is cleared. The flag
		// is checked only after a virus list was found.
		if (_weakVirus && weakVirusAttacked)
		{
			weakVirusAttacked = false;
			return false;
		}
		
		int c = allVirus.Count;
		
		if (c <= 0) return false;
		
		// While virusDeactivateCount is positive, each call spends one turn without spreading. The
		// turn that brings it to 0 calls afterItemUseAction for the deactivate item; negative
		// values are reset to 0.
		if (virusDeactivateCount > 0)
		{
			virusDeactivateCount--;
			
			if (virusDeactivateCount == 0)
			{
				afterItemUseAction(EItemType.InGame_DeactivateVirus);
			}
			
			return false; // 확산 중지
		}
		else
		{
			virusDeactivateCount = 0;
		}
		
		// Viruses are tried from a random index with wraparound until one spreads, so at most one
		// tile is infected per call.
		int startIndex = Random.Range(0, c);
		for (int i = startIndex; i < startIndex + c; i++)
		{
			int targetIndex = i % c;
			
			Tile willBeInfested = allVirus[targetIndex];
			
			// The result of nearRandomTile with true is converted as is. The fallback with false
			// skips tiles already of either virus type.
			Tile anotherTileTwo = nearRandomTile(willBeInfested, true);
			
			if(anotherTileTwo != null)
			{
				anotherTileTwo.SetTileType(virusType);
				virusSpreaded = true;
			}
			else
			{	
				Tile anotherTile = nearRandomTile(willBeInfested, false);
				ETileType otherVirusType = _weakVirus ? ETileType.Virus : ETileType.WeakVirus;
				
				if (anotherTile != null && anotherTile.getTileType() != virusType && anotherTile.getTileType() != otherVirusType)
				{	
					anotherTile.SetTileType(virusType);
					virusSpreaded = true;
					anotherTileTwo = anotherTile;
				}
			}					
			
			if (virusSpreaded)
			{
				// A newly infected tile loses its decayed mark, which is reported to bossManager,
				// and also loses its protection.
				if (anotherTileTwo.decayed)
				{
					Debug.Log("spreadVirusIfPossible() - spreaded - willbeInfested.decayed - ");
					anotherTileTwo.decayed = false;			
					bossManager.decayTileRemoved(anotherTileTwo);
				}
				
				anotherTileTwo.isProtected = false;
				break;
			}
		}
		
		return virusSpreaded;
	}
	/// <summary>
	/// Draws random cells until one has WillBeShuffled status; there is no other exit. It may only
	/// run while such a cell remains, which shuffleAllTile ensures by marking one cell per tile.
	/// </summary>
	private UnityEngine.Vector2 makeRandomRowNColForShuffle()
	{
		Vector2 result = new Vector2(-1, -1);
		
		while (true)
		{
			result = Utility.RandomRowNCol(maxRow, maxCol);
			
			if (this.tileStatus((int)result.x, (int)result.y) == ETileStatus.WillBeShuffled)
			{
				break;
			}
		}
		
		return result;
	}
}
