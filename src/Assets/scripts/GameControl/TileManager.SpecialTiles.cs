/*
 * Resolves what happens to the board after each cascade settles, and places and updates the
 * special pieces: recoloured neighbours, dwarves, portals, baskets and marbles, gravity blocks,
 * time bombs, torch darkness and swamp-eaten bombs. tileMoveEnded is the hub. It removes special
 * pieces, refills empty cells and checks for clears, ignites saved bombs, rolls back failed swaps
 * and shuffles, and runs the end-of-turn steps; moveTileDown and afterRemovedMatchedTiles loop
 * back into it after a short delay. Board cells live in tileTable under "row,col" keys from
 * makeHashKey. Flat indexes are column-major, so row = index % maxRow and col = index / maxRow.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Tile관리자 
/// </summary>
public partial class TileManager : MonoBehaviour, IGameManager, IUserDataManager
{
	#region === RESTORE BLOCK NEAR SHUFFLED BLOCK ===
	/// <summary>
	/// Recolours the four edge neighbours of _centerTile, where exactly one of r and c is nonzero,
	/// so none of them keeps _checkedColor. It skips cells off the board, cells already marked in
	/// _checkedMap and cells with no tile. A new colour is drawn repeatedly until it differs from
	/// _checkedColor.
	/// </summary>
	void resetNearBlocks(Tile _centerTile, ETileColor _checkedColor, bool[,] _checkedMap)
	{
		for (int c = -1; c <= 1; c++)
		{
			for (int r = -1; r <= 1; r++)
			{
				// Drops the centre (0,0) and the four diagonals, leaving only up, down, left and
				// right.
				if (Mathf.Abs(r) + Mathf.Abs(c) != 1)
				{
					continue;
				}
				int checkRow = _centerTile.getRow() + r;
				int checkCol = _centerTile.getCol() + c;
				if (checkRow < 0 || checkCol < 0 || checkRow >= maxRow || checkCol >= maxCol)
				{
					continue;
				}
				if (_checkedMap[checkRow, checkCol])
				{
					continue;
				}
				string hashKey = makeHashKey(checkRow, checkCol);
				if (!tileTable.ContainsKey(hashKey))
				{
					continue;
				}
				ETileColor checkedColor = ETileColor.CountOf_ETileColor;
				// Keeps drawing until the colour differs, so the check after the loop always
				// passes for a tile that reaches it.
				for (; ; )
				{
					checkedColor = GameManager.Instance.MakeRandomColor();
					if (checkedColor != _checkedColor)
					{
						break;
					}
				}
				Tile tile = tileTable[hashKey];
				if (checkedColor != _checkedColor)
				{
					tile.SetTileColor(checkedColor);
				}
			}
		}
	}
	#endregion
	#region === DWARF ===
	/// <summary>
	/// Returns the id of the dwarf listed at (_row, _col) in the map data, or -1 when the list is
	/// null, empty or has no entry for that cell.
	/// </summary>
	private int dwarfHere(int _row, int _col)
	{
		List<StCoordData> list = GameManager.mapData.dwarfPositionList;
		if (list != null && list.Count > 0)
		{
			foreach (StCoordData sd in list)
			{
				if (sd.row == _row && sd.col == _col)
				{
					return sd.id;
				}
			}
		}
		return -1;
	}
	#endregion
	#region === PORTAL ===
	/// <summary>
	/// Spawns one PortalObject per portal coordinate in the map data. It records each portal's id
	/// in portalTable and its object in portalObjectDic under the cell's hash key. Dictionary.Add
	/// throws if two portals share a cell.
	/// </summary>
	void makePortal()
	{
		List<StCoordData> list = GameManager.mapData.getAllPortalData();
		if (list == null || list.Count <= 0)
		{
			return;
		}
		// The dictionary is created only when the map has portals, so reversePortal treats a null
		// dictionary as "no portals".
		portalObjectDic = new Dictionary<string, PortalObject>();
		foreach (StCoordData sd in list)
		{
			GameObject go = NGUITools.AddChild(tileBoard, portalObjectSample.gameObject);
			PortalObject po = go.GetComponent<PortalObject>();
			if (po == null)
			{
				continue;
			}
			po.transform.localPosition = Utility.PositionWithRowNCol(sd.row, sd.col);
			bool clockWise = false;
			// Looks at the two neighbours across the gravity axis: row-1 and row+1 when gravity is
			// Horizontal, col-1 and col+1 when it is Vertical. The first one whose status is above
			// Boundary decides the rotation. The -1 side gives counter-clockwise and the +1 side
			// gives clockwise; if neither qualifies, clockWise stays false.
			for (int i = 0; i < 2; i++)
			{
				int moveY = (gravityMovingDirection == EMovingDirection.Horizontal) ? -1 + i * 2 : 0;
				int moveX = (gravityMovingDirection == EMovingDirection.Vertical) ? -1 + i * 2 : 0;
				if (tileStatus(sd.row + moveY, sd.col + moveX) > ETileStatus.Boundary)
				{
					if (i == 0)
					{
						clockWise = false;
					}
					else
					{
						clockWise = true;
					}
					break;
				}
			}
			po.setGravityDirection(gravityMovingDirection, clockWise);
			po.setIsOut(sd.id);
			portalTable[sd.row, sd.col] = sd.id;
			portalObjectDic.Add(makeHashKey(sd.row, sd.col), po);
		}
	}
	/// <summary>
	/// Flips the sign of every nonzero portal id in portalTable, for example 3 becomes -3 and -3
	/// becomes 3, and passes the new id to the matching PortalObject. Zero entries mean "no portal"
	/// and are left alone.
	/// </summary>
	void reversePortal()
	{
		if (portalObjectDic == null || portalObjectDic.Values.Count <= 0)
		{
			return;
		}
		for (int c = 0; c < maxCol; c++)
		{
			for (int r = 0; r < maxRow; r++)
			{
				int id = portalTable[r, c];
				if (id == 0)
				{
					continue;
				}
				id *= -1;
				portalTable[r, c] = id;
				string hashKey = makeHashKey(r, c);
				if (portalObjectDic.ContainsKey(hashKey))
				{
					PortalObject p = portalObjectDic[hashKey];
					p.setIsOut(id);
				}
			}
		}
	}
	#endregion
	#region === BASKET & MARBLE ===
	/// <summary>
	/// Places a basket sprite on each basket cell and then seeds the marbles. Nothing happens
	/// unless the map has both baskets and marble indexes. Baskets must be registered in
	/// basketSpriteDic first, because makeInitialMarble's random placement skips basket cells.
	/// </summary>
	void makeBasketNMarble()
	{
		List<StCoordData> basketSdList = GameManager.mapData.allBasketPosition;
		if (basketSdList == null || basketSdList.Count <= 0)
		{
			return;
		}
		List<int> marbleIndexList = GameManager.mapData.allMarbleIndex;
		if (marbleIndexList == null || marbleIndexList.Count <= 0)
		{
			return;
		}
		foreach (StCoordData sd in basketSdList)
		{
			UISprite sprite = NGUITools.AddSprite(tileBoard, atlas, "basket");
			sprite.transform.localPosition = Utility.PositionWithRowNCol(sd.row, sd.col);
			sprite.width = GameManager.Instance.tileWidth;
			sprite.height = GameManager.Instance.tileHeight;
			sprite.depth = (int)EDepth.BacketMarble;
			string hashKey = makeHashKey(sd.row, sd.col);
			basketSpriteDic.Add(hashKey, sprite);
		}
		foreach (int index in marbleIndexList)
		{
			MarbleData md = GameDataManager.Instance.getMarbleData(index);
			if (md != null)
			{
				makeInitialMarble(md);
			}
		}
	}
	/// <summary>
	/// Seeds one marble type, only if GameManager says that marble must be on this board. First it
	/// puts the marble on each start-map cell that has a tile. If GameManager's count is still
	/// below startCount, it then picks random cells until the value returned by marbleMake reaches
	/// startCount.
	/// </summary>
	void makeInitialMarble(MarbleData _md)
	{
		if (!GameManager.Instance.isMarbleMustBeHere(_md.marbleID))
		{
			return;
		}
		if (_md.startMap != null && _md.startMap.Count > 0)
		{
			foreach (StCoordData sd in _md.startMap)
			{
				string hashKey = makeHashKey(sd.row, sd.col);
				if (tileTable.ContainsKey(hashKey))
				{
					Tile tile = tileTable[hashKey];
					tile.BlockID = _md.marbleID;
					GameManager.Instance.marbleMake(_md.marbleID, 1);
				}
			}
		}
		if (GameManager.Instance.marbleCount(_md.marbleID) < _md.startCount)
		{
			int maxCount = _md.startCount;
			int count = 0;
			for (; count < maxCount; )
			{
				// Random.Range with int arguments excludes the upper bound, so row falls in
				// 0..maxRow-1 and col in 0..maxCol-1.
				int row = UnityEngine.Random.Range(0, maxRow);
				int col = UnityEngine.Random.Range(0, maxCol);
				string hashKey = makeHashKey(row, col);
				if (!tileTable.ContainsKey(hashKey))
				{
					continue;
				}
				if (basketSpriteDic.ContainsKey(hashKey))
				{
					continue;
				}
				Tile tile = tileTable[hashKey];
				// A BlockID of 0 or more means the tile already carries a block, so only tiles
				// with a negative BlockID can take a marble.
				if (tile.BlockID >= 0)
				{
					continue;
				}
				tile.BlockID = _md.marbleID;
				// count comes from marbleMake's return rather than being incremented here, and
				// that return value is what ends the loop.
				count = GameManager.Instance.marbleMake(_md.marbleID, 1);
			}
		}
	}
	#endregion
	#region === GRAVITY ===
	/// <summary>
	/// Turns gravityBlockCountOnBoard random Normal tiles into gravity-bomb candidates. It does
	/// nothing when there is no gravity data or the count is 0 or less.
	/// </summary>
	private void makeGravityBomb()
	{
		GravityData gd = GameDataManager.Instance.getGravityData(GameManager.mapData.gravityDataindex);
		int gravityBlockCount = gd != null ? gd.gravityBlockCountOnBoard : 0;
		if (gravityBlockCount <= 0)
		{
			return;
		}
		List<Tile> tileList = makeRandomTiles(gravityBlockCount, ETileType.Normal);
		foreach (Tile t in tileList)
		{
			gManager.makeGravityBombIfPossible(t);
		}
	}
	#endregion
	/// <summary>
	/// Items used before the game are handled here. AddMoveCount only plays its effect, once, while
	/// the used flag is set, and then clears the flag. RemoveOneColorPermanant is ignored. Any
	/// other type is consumed through useItem and becomes a bomb only if that call succeeds.
	/// </summary>
	void dropItemIfPossible(EItemType _type)
	{
		if (_type == EItemType.BGame_AddMoveCount)
		{
			if (GameManager.Instance.addMoveItemUsed)
			{
				effectMgr.ShowEffect(effectMgr.moveupItemEffect, uiManager.limitLabel.transform.position, 1);
				GameManager.Instance.addMoveItemUsed = false;
			}
			return;
		}
		if (_type == EItemType.BGame_RemoveOneColorPermanant)
		{
			return;
		}
		if (GameManager.Instance.useItem(_type))
		{
			Debug.Log("true");
			makeBomb(_type);
		}
	}
	#region === BIG BOMB ===
	/// <summary>
	/// Chooses row or column with equal odds, then draws an ETileType value from [begin, end); the
	/// end value is excluded by Random.Range. The result depends on how the ETileType values are
	/// ordered.
	/// </summary>
	ETileType randomBombType
	{
		get
		{
			bool bRow = UnityEngine.Random.Range(0, 2) == 0 ? true : false;
			int begin = bRow ? (int)ETileType.BombRocket_Horizontal : (int)ETileType.BombRocket_Vertical;
			int end = bRow ? (int)ETileType.Bomb3x3 : (int)ETileType.BombBox_9x9;
			int tileInt = UnityEngine.Random.Range(begin, end);
			return (ETileType)tileInt;
		}
	}
	#endregion
	#region === TORCH ===
	/// <summary>
	/// Recomputes the darkness of every tile from its distance to the nearest torch tile.
	/// </summary>
	private void resetBlackDensity()
	{
		foreach (Tile t in tileTable.Values)
		{
			t.black = getBlackDensity(t);
		}
	}
	/// <summary>
	/// Finds the straight-line distance to the closest torch and sets density = tileDiagonal /
	/// distance * 0.24, clamped to 0 below 0.29 and to 1 above 1. For example, with a 100 diagonal:
	/// a distance of 50 gives 0.48, 100 gives 0.24 and so 0, and 20 gives 1.2 and so 1. With no
	/// torches, or for the torch's own cell at distance 0, the result is 1.
	/// </summary>
	private float getBlackDensity(Tile _t)
	{
		if (torchTileList == null || torchTileList.Count < 1)
		{
			return 1f;
		}
		float minDistance = 1000f;
		foreach (Tile torchTile in torchTileList)
		{
			// 택시캡 거리를 구하려면 분리구해서 더해야함.
			float distance = Vector3.Distance(_t.transform.localPosition, torchTile.transform.localPosition);
			if (distance < minDistance)
			{
				minDistance = distance;
			}
		}
		float divisor = GameManager.Instance.GetTileSize().magnitude;
		if (minDistance <= 0f)
		{
			return 1f;
		}
		float division = divisor / minDistance;
		float density = division * 0.24f;
		if (density < 0.29f)
		{
			density = 0f;
		}
		if (density > 1f)
		{
			density = 1f;
		}
		return density;
	}
	#endregion
	/// <summary>
	/// Scans every cell in column-major order. Any tile that sits between two same-coloured
	/// neighbours, checked once per direction, is recoloured so the board does not begin with a
	/// ready-made three-in-a-row.
	/// </summary>
	private void remakeTileCannotBeMatched()
	{
		for (int index = 0; index < maxRow * maxCol; index++)
		{
			int row = index % maxRow;
			int col = index / maxRow;
			string hashKey = makeHashKey(row, col);
			if (tileTable.ContainsKey(hashKey))
			{
				Tile tile = tileTable[hashKey];
				if (nearTileMatched(tile, EMovingDirection.Horizontal))
				{
					setTileColorWillNotBeMatched(tile, EMovingDirection.Horizontal);
				}
				if (nearTileMatched(tile, EMovingDirection.Vertical))
				{
					setTileColorWillNotBeMatched(tile, EMovingDirection.Vertical);
				}
			}
		}
		printTileStatus("REMAKE_CANNOT_BE_MATCHED");
	}
	/// <summary>
	/// Returns true when _t and both of its neighbours can be matched and all three share a colour.
	/// For Horizontal the neighbours are at row-1 and row+1; for Vertical they are at col-1 and
	/// col+1. A missing neighbour, a tile that can't be matched, or a colour at or beyond
	/// CountOf_ETileColor gives false.
	/// </summary>
	private bool nearTileMatched(Tile _t, EMovingDirection _d)
	{
		if (_t == null)
		{
			return false;
		}
		if (!_t.IsTileCanBeMatched)
		{
			return false;
		}
		ETileColor color = _t.getTileColor();
		if (color >= ETileColor.CountOf_ETileColor)
		{
			return false;
		}
		int xIndex = 0;
		if (_d == EMovingDirection.Horizontal)
		{
			xIndex++;
		}
		int yIndex = 0;
		if (_d == EMovingDirection.Vertical)
		{
			yIndex++;
		}
		string hashKey1 = makeHashKey(_t.getRow() - xIndex, _t.getCol() - yIndex);
		if (!tileTable.ContainsKey(hashKey1))
		{
			return false;
		}
		string hashKey2 = makeHashKey(_t.getRow() + xIndex, _t.getCol() + yIndex);
		if (!tileTable.ContainsKey(hashKey2))
		{
			return false;
		}
		Tile t1 = tileTable[hashKey1];
		Tile t2 = tileTable[hashKey2];
		if (!t1.IsTileCanBeMatched || !t2.IsTileCanBeMatched)
		{
			return false;
		}
		if (t1.getTileColor() == color && t2.getTileColor() == color)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Picks a colour for _t that differs from its own colour and from both neighbours. For
	/// Horizontal the neighbours are col-1 and col+1; for Vertical they are row-1 and row+1.
	/// </summary>
	private void setTileColorWillNotBeMatched(Tile _t, EMovingDirection _d)
	{
		int yIndex = 0;
		if (_d == EMovingDirection.Vertical)
		{
			yIndex++;
		}
		int xIndex = 0;
		if (_d == EMovingDirection.Horizontal)
		{
			xIndex++;
		}
		Tile t1 = null;
		string key1 = makeHashKey(_t.getRow() - yIndex, _t.getCol() - xIndex);
		if (tileTable.ContainsKey(key1))
		{
			t1 = tileTable[key1];
		}
		Tile t2 = null;
		string key2 = makeHashKey(_t.getRow() + yIndex, _t.getCol() + xIndex);
		if (tileTable.ContainsKey(key2))
		{
			t2 = tileTable[key2];
		}
		int maxColorCount = GameManager.mapData.getColorCount();
		// With fewer than 4 colours there may be no colour that avoids all three, so the tile is
		// left unchanged.
		if (maxColorCount < 4)
		{
			return;
		}
		ETileColor newColor = ETileColor.CountOf_ETileColor;
		// At most 20 draws are made. If none succeeds, the last colour drawn is still applied.
		for (int i = 0; i < 20; i++)
		{
			newColor = GameManager.Instance.MakeRandomColor();
			if (newColor == _t.getTileColor())
			{
				continue;
			}
			if (t1 != null && newColor == t1.getTileColor())
			{
				continue;
			}
			if (t2 != null && newColor == t2.getTileColor())
			{
				continue;
			}
			break;
		}
		_t.SetTileColor(newColor);
	}
	/// <summary>
	/// Builds per-row minimum and maximum columns and per-column minimum and maximum rows. It
	/// counts only cells whose map type is TypeOf_NormalTile or above, or EmptyOnStart. A row with
	/// no such cell keeps min = maxCol and max = 0, so its minimum is greater than its maximum.
	/// </summary>
	private void makeMaxRows()
	{
		maxColList = new int[maxRow];
		minColList = new int[maxRow];
		maxRowList = new int[maxCol];
		minRowList = new int[maxCol];
		for (int i = 0; i < maxRow; i++)
		{
			maxColList[i] = 0;
			minColList[i] = maxCol;
		}
		for (int i = 0; i < maxCol; i++)
		{
			maxRowList[i] = 0;
			minRowList[i] = maxRow;
		}
		List<ETileType> list = GameManager.mapData.getTileDataList();
		for (int row = 0; row < maxRow; row++)
		{
			for (int col = 0; col < maxCol; col++)
			{
				// The map list is stored column by column, the same layout as makeHashKey(int).
				int index = col * maxRow + row;
				if (list[index] >= ETileType.TypeOf_NormalTile || list[index] == ETileType.EmptyOnStart)
				{
					if (col > maxColList[row])
					{
						maxColList[row] = col;
					}
					if (col < minColList[row])
					{
						minColList[row] = col;
					}
					if (row > maxRowList[col])
					{
						maxRowList[col] = row;
					}
					if (row < minRowList[col])
					{
						minRowList[col] = row;
					}
				}
			}
		}
	}
	/// <summary>
	/// Builds the tileTable key, for example row 3 and col 7 give "3,7".
	/// </summary>
	private string makeHashKey(int _row, int _col)
	{
		return _row.ToString() + "," + _col.ToString();
	}
	/// <summary>
	/// Turns a column-major flat index into a key. With maxRow 9, index 20 gives row 2 and col 2,
	/// so "2,2".
	/// </summary>
	private string makeHashKey(int _index)
	{
		int row = _index % maxRow;
		int col = _index / maxRow;
		return makeHashKey(row, col);
	}
	/// <summary>
	/// Rebuilds a coordinate from a "row,col" key: "3,7" gives row 3 and col 7. Parts that fail to
	/// parse or are negative are logged or skipped without moving the slot index, so a bad first
	/// part lets the second part land in row.
	/// </summary>
	private StCoordData coordDataFromKey(string _key)
	{
		string[] split = _key.Split(',');
		StCoordData coordData = new StCoordData();
		int index = 0;
		foreach (string value in split)
		{
			int intValue = -1;
			try
			{
				intValue = int.Parse(value);
			}
			catch (System.Exception ex)
			{
				CGLog.Normal("PARSE ERROR : " + ex.ToString());
			}
			finally
			{
				if (intValue >= 0)
				{
					if (index++ == 0)
					{
						coordData.row = intValue;
					}
					else
					{
						coordData.col = intValue;
					}
				}
			}
		}
		return coordData;
	}
	/// <summary>
	/// Runs when all tile animations finish. It pops pending scores, flushes the animation maker
	/// and clears the animation lists on every tile. It then moves to Scoring unless a saved
	/// ignition was just fired, in which case that ignition's animations come next.
	/// </summary>
	public void tileAllAnimationEnded()
	{
		popAllScore();
		printTileStatus("tileAnimationEnded");
		tileAnimationMaker.flush();
		foreach (Tile t in tileTable.Values)
		{
			t.playableAnimationObjectList.Clear();
		}
		animationTileDic.Clear();
		if (!igniteSavedTileForM6())
		{
			GameManager.Instance.gameStatus = EGameStatus.Scoring;
		}
		decayTileRemoving = false;
	}
	/// <summary>
	/// Handles the single saved aimed tile. If the tile is ignited and its cell still exists, it
	/// fires a remove action on it, clears the ignited flag and returns true. In every other case
	/// the saved object is destroyed, the reference is cleared, and the method returns false.
	/// </summary>
	bool igniteSavedTileForM6()
	{
		if (igniteAimedTile != null)
		{
			if (igniteAimedTile.ignited)
			{
				string hashKey = makeHashKey(igniteAimedTile.getRow(), igniteAimedTile.getCol());
				if (!tileTable.ContainsKey(hashKey))
				{
					GameObject.Destroy(igniteAimedTile.gameObject);
					igniteAimedTile = null;
					return false;
				}
				Tile t = tileTable[hashKey];
				TileAimingAction(igniteAimedTile, igniteAimedTile, ETileActionType.Remove);
				igniteAimedTile.ignited = false;
				return true;
			}
			else
			{
				GameObject.Destroy(igniteAimedTile.gameObject);
				igniteAimedTile = null;
			}
		}
		return false;
	}
	/// <summary>
	/// Removes matched tiles, clearing newbieTileList when any were removed. The drop step runs
	/// 0.08 s later through Invoke, which looks the method up by its string name.
	/// </summary>
	private void moveTileDown()
	{
		if (removeMatchedTiles())
		{
			newbieTileList.Clear();
		}
		Invoke("afterRemovedMatchedTiles", 0.08f);
	}
	/// <summary>
	/// If tiles fell, the status becomes Adjusting and new special blocks may appear on the freshly
	/// spawned tiles. If nothing fell, control passes straight to tileMoveEnded.
	/// </summary>
	private void afterRemovedMatchedTiles()
	{
		if (moveTilesDown())
		{
			GameManager.Instance.gameStatus = EGameStatus.Adjusting;
			// 폭탄은 갱신 타이밍이 다를뿐이지 생성이 안되는 것은 아님.
			makeNewComboExplosive();
			makeNewGravityBlock();
			makeNewTimeBombBlock();
		}
		else
		{
			tileMoveEnded();
		}
	}
	private void makeNewComboExplosive()
	{
		ETileType explosiveType = GameManager.Instance.currentExplosiveType;
		// Both comparisons are strict, so BombRocket_Horizontal and BombBox_9x9 themselves are
		// never placed here. The bomb goes on one random newbie tile and is protected.
		if (explosiveType > ETileType.BombRocket_Horizontal &&
			explosiveType < ETileType.BombBox_9x9 &&
			newbieTileList.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, newbieTileList.Count);
			Tile t = newbieTileList[index];
			t.isProtected = true;
			t.SetTileType(explosiveType);
			// 폭단 터뜨리면서 팝업 준비.
			GameManager.Instance.resetExplosiveType();
			sound.playSound(EGameSceneSound.ExplosiveAppear);
		}
	}
	private void makeNewGravityBlock()
	{
		foreach (Tile t in newbieTileList)
		{
			gManager.makeGravityBombIfPossible(t);
		}
	}
	/// <summary>
	/// Adds up to (max - current) time bombs on new tiles. Each candidate becomes a bomb with
	/// chance 1/timeBombFrequency, because Random.Range(0, f) returns 0 one time in f. For example,
	/// f = 4 gives 25% and f = 1 makes every candidate a bomb.
	/// </summary>
	private void makeNewTimeBombBlock()
	{
		if (!timeBombManager.isTimeBombActionActivated)
		{
			return;
		}
		int rest = timeBombManager.maxTimeBombCount - timeBombManager.GetTimeBombCount();
		if (rest > 0)
		{
			List<Tile> tileList = randomTiles(newbieTileList, rest);
			foreach (Tile t in tileList)
			{
				int freq = UnityEngine.Random.Range(0, timeBombManager.timeBombFrequency);
				if (freq == 0)
				{
					// Saves the tile's current type before it is marked as a time bomb.
					t.saveTileType();
					t.TimeBombID = timeBombManager.timeBombIndex;
					t.TimeBombCountdown = timeBombManager.timeBombCountdown;
					timeBombManager.add(t);
				}
			}
		}
	}
	/// <summary>
	/// Always false while a swap is in progress (Moving) or when time bombs are off; otherwise the
	/// manager's flag decides.
	/// </summary>
	private bool existCountdownEndedTimeBomb()
	{
		if (!timeBombManager.isTimeBombActionActivated)
		{
			return false;
		}
		if (GameManager.Instance.gameStatus == EGameStatus.Moving)
		{
			return false;
		}
		return timeBombManager.existCountdownEndedTimeBomb;
	}
	/// <summary>
	/// Fires every ignited bomb or explosive tile, clearing its protection and ignited flag. If any
	/// bomb sits on a swamp, none are fired and the result is false.
	/// </summary>
	private bool igniteBombIfPossible()
	{
		if (bombOnSwamp())
		{
			return false;
		}
		bool ignite = false;
		foreach (Tile t in tileTable.Values)
		{
			if (t.isTileBombCanShoot(true) || t.isTileExplosive)
			{
				if (t.ignited)
				{
					t.isProtected = false;
					TileAimingAction(t, t, ETileActionType.Remove);
					t.ignited = false;
					ignite = true;
				}
			}
		}
		return ignite;
	}
	/// <summary>
	/// Called once the board stops moving. The status is read once into tempStatus at the start, so
	/// every later branch tests the status as it was on entry, even after this method changes it.
	/// </summary>
	public void tileMoveEnded()
	{
		EGameStatus tempStatus = GameManager.Instance.gameStatus;
		// || short-circuits, so only the first remover that finds something runs in this pass. For
		// example, if a dwarf is removed, marbles in baskets are handled on the next pass, after
		// moveTileDown loops back here.
		if (removeClearedDwarf() || removeMarbleIfPossible() || removeGravityChangingBlock() || removeTimeBombCountdownEnded())
		{
			// REMOVE TILES
			CGLog.Normal("REMOVE SOMETHING");
			moveTileDown();
			return;
		}
		// Skipped during a plain swap unless decay removal is in progress. The early return
		// happens only when tiles fell and the entry status was Adjusting or Starting, or during
		// decay.
		if (tempStatus != EGameStatus.Moving || decayTileRemoving)
		{
			// moveTilesDown refreshes swamp's hp
			// after ignition bomb
			if (moveTilesDown() && 
				(tempStatus == EGameStatus.Adjusting || tempStatus == EGameStatus.Starting || decayTileRemoving))
			{
				CGLog.Normal("MOVING");
				return;
			}
			setRestTilesWithTreasureDic();
		}
		//
		// 빈 공간 채우기
		// 첫블록 위에 빈 공간 채우기.
		if (tempStatus == EGameStatus.Adjusting || tempStatus == EGameStatus.Starting)
		{
			// For each empty cell, tries to drop tiles. The first successful drop returns with
			// Adjusting. A failed drop sets Stopped but keeps scanning the remaining cells.
			for (int index = 0; index < maxRow * maxCol; index++)
			{
				int row = index % maxRow;
				int col = index / maxRow;
				if (isEmpty(row, col))
				{
					bool moved = moveTilesDown();
					if (moved)
					{
						GameManager.Instance.gameStatus = EGameStatus.Adjusting;
						CGLog.Normal("FILL EMPTY AREA");
						return;
					}
					else
					{
						GameManager.Instance.gameStatus = EGameStatus.Stopped;
                    }
                }
            }
            // Puts every tile exactly on its grid position after the refill scan.
            foreach (Tile tile in tileTable.Values)
            {
                tile.transform.localPosition = Utility.PositionWithRowNCol(tile.getRow(), tile.getCol());
            }
        }
		// clear된게 있나?
		if (clearTile() > 0)
		{
			// Resets the timer when tiles cleared. During a swap, the move is stored and a phase
			// starts, and the tutorial is told a match happened.
			timer = 0;
			if (GameManager.Instance.gameStatus == EGameStatus.Moving)
			{
				GameManager.Instance.stockMoveCount(1);
				GameManager.Instance.startPhase();
				if (tutorialManager.tutorialStatus == ETutorialStatus.Processing)
				{
					tutorialManager.blockMatched();
				}
				touchedTile = willSwitchedTile = null;
			}
            // During decay removal the stored move count grows again and the status is left as it
            // is; otherwise scoring starts.
            if (decayTileRemoving)
            {
				GameManager.Instance.stockMoveCount(1);
            }
            else
            {
                GameManager.Instance.gameStatus = EGameStatus.Scoring;
            }
			decayTileRemoving = false;
        }
		else
		{
			if (igniteBombIfPossible())
			{
				// MAKE BOMB & EXPLOSION
				// DO NOTHING				
			}
			else
			{
				CGLog.Normal("NORMAL DROP ENDED");
				if (GameManager.Instance.gameStatus == EGameStatus.Moving)
				{
					// Nonzero xDirection or yDirection means the player's swap produced no clear.
					// Both tiles move back, their tileTable entries are written again under their
					// restored coordinates, and the status stays Moving.
					if (xDirection != 0 || yDirection != 0)
					{
						touchedTile.moveTileBack();
						willSwitchedTile.moveTileBack();
						xDirection = yDirection = 0;
						tileTable[makeHashKey(touchedTile.getRow(), touchedTile.getCol())] = touchedTile;
						tileTable[makeHashKey(willSwitchedTile.getRow(), willSwitchedTile.getCol())] = willSwitchedTile;
						printTileStatus("rollback");
						GameManager.Instance.gameStatus = EGameStatus.Moving;
					}
					else
					{
						// A finished swap with no pending direction may trigger a shuffle when no
						// move is possible; otherwise the turn ends as Stopped.
						if (willBeShuffled())
						{
							CGLog.Normal("SHUFFLE BLOCK");
							return;
						}
						GameManager.Instance.gameStatus = EGameStatus.Stopped;
						GameManager.Instance.endPhase();
					}
					touchedTile = willSwitchedTile = null;
				}
				else
				{
					//
					// 이동완료
					GameManager.Instance.releaseStockedMoveCount();
					// forceGameOver does not return here, so the rest of the end-of-turn steps
					// still run after it.
					if (existCountdownEndedTimeBomb())
					{
						GameManager.Instance.forceGameOver(EGameFailType.TimeBombCountdownEnded);
					}
					// Returns whenever a shuffle starts. Once continuousShuffleCount has reached
					// 5, the game is also forced over. The counter is reset only when no shuffle
					// was needed.
					if (willBeShuffled())
					{
						// 이것은 무한대로 호출 될 가능성이 있으니 5회 이상이면 강제 종료한다.
						if (continuousShuffleCount >= 5)
						{
							GameManager.Instance.forceGameOver(EGameFailType.OverShuffled);
						}
						CGLog.Normal("OVER SHUFFLED");
						return;
					}
					continuousShuffleCount = 0;
					//
					if (GameManager.Instance.gameStatus != EGameStatus.Shuffling)
					{
						// Virus spreading is tried first with true and, only if that spreads
						// nothing, again with false.
						if (!spreadVirusIfPossible(true))
						{
							spreadVirusIfPossible(false);
						}
					}
					gManager.changeGravityPrepared();
					//
					if (GameManager.mapData.getIsDropBlock())
					{
						useBeforeGameItem();
						useMagicBrush();
						tutorialManager.tutorialStart();
					}
					multiplyDamageEnded();
					//
					if (removeBombOnSwamp())
					{
						if (igniteBombIfPossible())
						{
							CGLog.Normal("IGNITE BEFORE SWAMP");
							return;
						}
						else if (clearTile() > 0)
						{
							GameManager.Instance.gameStatus = EGameStatus.Scoring;
							timer = 0;
							return;
						}
						else
						{
							GameManager.Instance.gameStatus = EGameStatus.Stopped;
						}
					}
					//
                    if (GameManager.mapData.getIsDropBlock() && bossManager.startWithDecaying())
                    {
                        // NOTHING	블록은 보스부터 먼저 닳고 내려옴.
                    }
                    else if (bossManager.decayOneBlock())
                    {
                        // NOTHING
                    }
                    else
                    {
                        GameManager.Instance.gameStatus = EGameStatus.Stopped;
                    }
					//
					GameManager.Instance.endPhase();
					// 이번 턴에 만든 폭탄 팁 (마지막 팁이 닫히면 Stopped)
					Tile tipTile = GameManager.Instance.isGameOver ? null : ProcessSaveManager.sharedManager.popTipShowQueue();
					// Shows at most one queued bomb tip per call. The status becomes Animating
					// only when a popup was actually created.
					if (tipTile != null && GameScenePopupManager.sharedManager.makeBombMakeTipPopup(tipTile) != null) GameManager.Instance.gameStatus = EGameStatus.Animating;
					//
					if (tutorialManager.tutorialStatus == ETutorialStatus.Processing)
					{
						tutorialManager.blockMoveEnded();
					}
				}
				// These three calls run after any branch that did not return early, including
				// after a failed-swap rollback.
				makeNewMarble();
				comboAnimationEnd();
				endingWhenTileMoveEnded();
			}
		}
	} // private void tileMoveEnded()
	/// <summary>
	/// Plays the drop sound for falling tiles but not for the two tiles of a swap.
	/// </summary>
	public void eachTileMoveEnded(bool isSwitch)
	{
		if (!isSwitch)
		{
			sound.playSound(EGameSceneSound.BlockDrop);
		}
	}
	/// <summary>
	/// Acts on the game's ending status. Failed ends the game. Succeeded_Initial clears decay
	/// marks, stops the clock, plays the party effect after 0.4 s and turns the remaining moves
	/// into explosives.
	/// </summary>
	public void endingWhenTileMoveEnded()
	{
		if (GameManager.Instance.endingStatus == EGameEndingStatus.NotEnded)
		{
		}
		else if (GameManager.Instance.endingStatus == EGameEndingStatus.Failed)
		{
			endCurrentGame();
		}
		else if (GameManager.Instance.endingStatus == EGameEndingStatus.Succeeded_Initial)
		{
			foreach (Tile t in tileTable.Values)
			{
				if(t.decayed)
				{
					t.decayed = false;
				}
			}
			GameManager.Instance.endTime();
			Invoke("playSuccessEndingEffect", 0.4f);
			replaceNormalBlockToExplosiveWithRestCount();
		}
		// This is a separate if rather than an else-if, so it also runs in the same call whenever
		// the status is Succeeded_Explosive at this point. The game ends once there are no ending
		// explosives left to ignite.
		if (GameManager.Instance.endingStatus == EGameEndingStatus.Succeeded_Explosive)
		{
			if(!igniteEndingExplosive())
			{
				endCurrentGame();
			}
		}
	}
	private void playSuccessEndingEffect()
	{
		NotificationCenter.Instance.PostNotification(Message.HideOptionUI);
		targetManager.setTargetToScoreMode();
		sound.playSound(EGameSceneSound.PartyTime);
		EffectManager.Instance.playAfterMatchAnimation(EEffectAfterMatchType.PartyTime_Ending);
	}
	/// <summary>
	/// Removes every gravity block whose counter has reached 0 and notifies the gravity manager.
	/// eDir serves only to report whether any block was removed.
	/// </summary>
	private bool removeGravityChangingBlock()
	{
		EGravityDirection eDir = EGravityDirection.Invalid;
		foreach (Tile t in tileTable.Values)
		{
			if (t.gravityDirection != EGravityDirection.Invalid &&
			    t.gravityCount == 0)
			{
				eDir = t.gravityDirection;
				removeTileAbsolutely(t, EMovingDirection.Neutral);
				t.eachTileAnimation();
				gManager.gravityBombRemoved(t, true);
			}
		}
		if (eDir != EGravityDirection.Invalid)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Removes each marble that must be on this board and is sitting on a basket cell, counting it
	/// toward the GatherMarble target and adding BasketIn score. Nothing is removed during a swap.
	/// </summary>
	private bool removeMarbleIfPossible()
	{
		// 시간 지연을 시키는 경우가 있다.
		if (GameManager.Instance.gameStatus == EGameStatus.Moving)
		{
			return false;
		}
		bool removeItem = false;
		for (int c = 0; c < maxCol; c++)
		{
			for (int r = 0; r < maxRow; r++)
			{
				string hashKey = makeHashKey(r, c);
				if (!tileTable.ContainsKey(hashKey))
				{
					continue;
				}
				Tile t = tileTable[hashKey];
				if (t.BlockID < 0)
				{
					continue;
				}
				if (!GameManager.Instance.isMarbleMustBeHere(t.BlockID))
				{
					continue;
				}
				if (basketSpriteDic.ContainsKey(hashKey))
				{
					UISprite basketSprite = basketSpriteDic[hashKey];
					targetManager.getTarget(EGameSuccessType.GatherMarble, t, 1);
					int addScore = GameDataManager.scoreManager.score(EScoreAddType.BasketIn);
					pushScore(t, addScore);
					removeTileAbsolutely(t, EMovingDirection.Neutral);
					removeItem = true;
					basketGetMarbleAnimation(basketSprite);
				}
			}
		}
		return removeItem;
	}
	/// <summary>
	/// Basket bounce is three tweens chained through callWhenFinished on this object: scale 1.65
	/// over 0.26 s, then 0.76 over 0.14 s, then back to 1 over 0.15 s.
	/// </summary>
	private void basketGetMarbleAnimation(UISprite _basketSprite)
	{
		Vector3 largerSize = Vector3.one * 1.65f;
		TweenScale tweenToLarger = TweenScale.Begin(_basketSprite.gameObject, 0.26f, largerSize);
		tweenToLarger.method = UITweener.Method.EaseIn;
		// The callback is a method name taken from a delegate, so renaming the target method keeps
		// the reference correct.
		tweenToLarger.callWhenFinished = new System.Action<TweenScale>(basketAnimationSmaller).Method.Name;
		tweenToLarger.eventReceiver = this.gameObject;
	}
	private void basketAnimationSmaller(TweenScale _scale)
	{
		Vector3 smallerSize = Vector3.one * 0.76f;
		TweenScale tweenToSmaller  = TweenScale.Begin(_scale.cachedTransform.gameObject, 0.14f, smallerSize);
		tweenToSmaller.method = UITweener.Method.EaseOut;
		tweenToSmaller.callWhenFinished = new System.Action<TweenScale>(basketAnimationOriginSize).Method.Name;
		tweenToSmaller.eventReceiver = this.gameObject;
	}
	private void basketAnimationOriginSize(TweenScale _scale)
	{
		Vector3 originSize = Vector3.one;
		TweenScale tweenToOrigin  = TweenScale.Begin(_scale.cachedTransform.gameObject, 0.15f, originSize);
		tweenToOrigin.method = UITweener.Method.EaseInOut;
	}
	/// <summary>
	/// For each time bomb (TimeBombID &gt; 0) whose countdown is at 0 or below, shows the big-bomb
	/// effect. The tile is removed only when timeBombManager.attack returns true. Skipped during a
	/// swap.
	/// </summary>
	private bool removeTimeBombCountdownEnded()
	{
		if (GameManager.Instance.gameStatus == EGameStatus.Moving)
		{
			return false;
		}
		bool removeItem = false;
		for (int c = 0; c < maxCol; c++)
		{
			for (int r = 0; r < maxRow; r++)
			{
				string hashKey = makeHashKey(r, c);
				if (!tileTable.ContainsKey(hashKey))
				{
					continue;
				}
				Tile t = tileTable[hashKey];
				if (t.TimeBombID <= 0)
				{
					continue;
				}
				if (t.TimeBombCountdown > 0)
				{
					continue;
				}
				effectMgr.ShowBigBombEffect(t.transform.localPosition);
				if (timeBombManager.attack(t, 1))
				{
					removeTileAbsolutely(t, EMovingDirection.Neutral);
					removeItem = true;
				}
			}
		}
		return removeItem;
	}
	/// <summary>
	/// True when any bomb tile from allBombTiles(false) stands on a swamp cell; this blocks
	/// igniteBombIfPossible.
	/// </summary>
	private bool bombOnSwamp()
	{
		List<Tile> list = allBombTiles(false);
		foreach (Tile t in list)
		{
			if (swampManager.isSwampExist(t.getRow(), t.getCol()))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Each bomb or explosive on a swamp cell is turned back into a Normal tile with its
	/// protection, ignition and purchase component removed. A copy of its sprite at 1.7 times the
	/// tile size is tweened toward scale 1 over 0.41 s and destroyed in smallerAniEnded.
	/// </summary>
	private bool removeBombOnSwamp()
	{
		bool removeBomb = false;
		Vector3 originSize = GameManager.Instance.GetTileSize();
		foreach (Tile t in tileTable.Values)
		{
			int row = t.getRow();
			int col = t.getCol();
			if (t.isTileBombCanShoot(false) || t.isTileExplosive)
			{
				if (swampManager.isSwampExist(row, col))
				{
					UISprite animationSprite = NGUITools.AddSprite(tileBoard, atlas, t.src);
					Vector3 largerSize = originSize * 1.7f;
					animationSprite.width = (int)largerSize.x;
					animationSprite.height = (int)largerSize.y;
					animationSprite.depth = (int)EDepth.Effect;
					animationSprite.transform.localPosition = t.transform.localPosition;
					TweenScale scaleSmall = TweenScale.Begin(animationSprite.gameObject, 0.41f, new Vector3(1, 1, 1));
					scaleSmall.steeperCurves = true;
					scaleSmall.method = UITweener.Method.EaseIn;
					scaleSmall.callWhenFinished = new System.Action<TweenScale>(smallerAniEnded).Method.Name;
					scaleSmall.eventReceiver = this.gameObject;
					effectMgr.ShowEffect(effectMgr.swampEatBomb, t.transform.localPosition, 0);
					t.SetTileType(ETileType.Normal);
					t.isProtected = false;
					t.ignited = false;
					TilePurchased purchased = t.gameObject.GetComponent<TilePurchased>();
					if (purchased != null)
					{
						GameObject.Destroy(purchased);
					}
					removeBomb = true;
				}
			}
		}
		return removeBomb;
	}
	/// <summary>
	/// A negative DwarfID marks a cleared dwarf. Such tiles are reset to Normal, unprotected and
	/// removed.
	/// </summary>
	private bool removeClearedDwarf()
	{
		bool removeDwarf = false;
		foreach (Tile tile in tileTable.Values)
		{
			if (tile.DwarfID < 0)
			{
				tile.SetTileType(ETileType.Normal);
				tile.isProtected = false;
				removeDwarf = true;
				removeTileAbsolutely(tile, EMovingDirection.Neutral);
				tile.eachTileAnimation();
			}
		}
		return removeDwarf;
	}
	private void smallerAniEnded(TweenScale _smaller)
	{
		GameObject.Destroy(_smaller.cachedTransform.gameObject);
	}
	public bool igniteOneBomb(Tile _t)
	{
		return igniteOneBomb(_t, false);
	}
	/// <summary>
	/// Fires a remove action on the tile when it is a bomb that can shoot or an explosive, and
	/// returns whether it did so.
	/// </summary>
	public bool igniteOneBomb(Tile tile, bool _decayed)
	{
        if (tile.isTileBombCanShoot(true) || tile.isTileExplosive)
        {
            TileAnimationObject t = TileAimingAction(tile, tile, ETileActionType.Remove);
            return true;
        }
        return false;
    }
	#region === GAME SUCCEEDING BEHAVIOR ===
	/// <summary>
	/// Picks a praise effect from the phase count: 2–3 gives Nice, 4–6 Hooray, 7 or more Welldone,
	/// and below 2 none, with false returned. When an effect plays, the status becomes Shuffling
	/// and every tile that can move down receives the gravity-change action. Nothing happens once
	/// the game has ended.
	/// </summary>
	bool biggerScoreAnimation()
	{
		if (GameManager.Instance.endingStatus != EGameEndingStatus.NotEnded)
		{
			return false;
		}
		int phaseCount = GameManager.Instance.phaseCount;
		bool hasScoreEffect = true;

		EEffectAfterMatchType effectType = EEffectAfterMatchType._ERROR_;
		if (phaseCount >= 7)
		{
			effectType = EEffectAfterMatchType.Welldone;
		}
		else if (phaseCount >= 4)
		{
			effectType = EEffectAfterMatchType.Hooray;
		}
		else if (phaseCount >= 2)
		{
			effectType = EEffectAfterMatchType.Nice;
		}
		else
		{
			hasScoreEffect = false;
		}

		if (effectType != EEffectAfterMatchType._ERROR_)
		{
			GameManager.Instance.gameStatus = EGameStatus.Shuffling;
			foreach (Tile t in tileTable.Values)
			{
				if (t.isTileCanBeMoveDown)
				{
					tileGravityChangeAction(t);
				}
			}
			EffectManager.Instance.playAfterMatchAnimation(effectType);
		}
		return hasScoreEffect;
	}
	#endregion
	/// <summary>
	/// Shuffles the whole board when no tile can be matched, and returns true so the caller stops.
	/// It never shuffles after the game has ended.
	/// </summary>
	private bool willBeShuffled()
	{
		if (GameManager.Instance.endingStatus != EGameEndingStatus.NotEnded)
		{
			return false;
		}
		List<Tile> list = tilesCanBeMatched(true);
		if (list == null || list.Count <= 0)
		{
			shuffleAllTile();
			return true;
		}
		return false;
	}
}
//END
