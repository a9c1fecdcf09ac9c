/*
 * Builds the tile board from the loaded map and holds the board, gravity and turn state that the
 * rest of this partial class works on. Start caches the scene managers and sizes the status and
 * portal tables from the map's row and column counts. It then creates a tile for each cell whose
 * type is at or above TypeOf_NormalTile, lays out portals, baskets, gravity bombs and mirrors,
 * marks immovable tiles as blocked, and registers as a game and user-data listener. The first drop
 * waits until openingFlagMoveEnded runs after the opening sequence. Items pass through
 * itemUseAction; the lasting ones stay in activatedItemList until afterItemUseAction removes them.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class TileManager : MonoBehaviour, IGameManager, IUserDataManager
{
	#region SINGLETON
	static TileManager __instance;
	/// <summary>
	/// Looks up the scene's TileManager on first access and caches it. It stays null while no
	/// TileManager exists in the scene.
	/// </summary>
	public static TileManager Instance {
		get {
			if (__instance == null) {
				__instance = FindObjectOfType<TileManager>();
			}
			return __instance;
		}
	}
	#endregion

	#region inspector
	public GameObject tileBoard;
	public Tile tileSample;
	public PortalObject portalObjectSample;
	public ShuffleAniObject shuffleAnimationObject;
	public TileTouchedObject touchedObject;
	public TileAimObject aimObject;
	public Crosshair cHair;
	public TileTutorialManager tutorialManager;
	public GameSceneUIManager uiManager;
	public MirrorManager mirrorManager;
	public BossBattleManager bossManager;
	public GravityManager gManager;
	public TimeBombManager timeBombManager;
	public TileAnimationMaker tileAnimationMaker;
	public UISprite pickaxeSprite;
	public UISprite pickaxeAimSprite;
	public UISprite pickaxeAniSprite;
	public UILabel pickaxeNoticeLabel;
	#endregion

	// Instance 가 있는 매니저들
	private UIAtlas atlas;
	private GameSceneTargetManager targetManager;
	private BackgroundGridMaker bGridManager;
	private SwampManager swampManager;
	private GameSceneEffectManager effectMgr;
	private GameSceneSound sound;
	private UISprite mirrorSprite;

	public ItemButton clickedButton { get; set; }

	#region board
	private int maxRow, maxCol;
	/// <summary>
	/// Keyed by makeHashKey(row, col). Only tiles made with _addToDic true are stored here, so
	/// getTile finds only those.
	/// </summary>
	private Dictionary<string, Tile> tileTable = new Dictionary<string, Tile>();
	/// <summary>
	/// Indexed [row, col] and allocated in Start, so it has no contents before Start runs.
	/// </summary>
	private ETileStatus[,] tileStatusTable;
	private int[,] portalTable;
	private int[] maxRowList, minRowList, maxColList, minColList;
	private Dictionary<string, PortalObject> portalObjectDic;
	private Dictionary<string, UISprite> basketSpriteDic = new Dictionary<string, UISprite>();
	private Dictionary<string, TileTreasureOpener> treasureOpenerDic;
	private Dictionary<string, StScore> scoreBoard;
	private Dictionary<Tile, int> animationTileDic = new Dictionary<Tile, int>();
	private List<Tile> aniBombQueue = new List<Tile>();
	private List<Tile> removedTileList = new List<Tile>();
	private List<Tile> newbieTileList = new List<Tile>();
	private List<Tile> torchTileList = new List<Tile>();
	private List<Tile> superPickaxeTargetTiles;
	private List<TileMatchMaker> tileMatchMakerList = new List<TileMatchMaker>();
	private List<EItemType> activatedItemList = new List<EItemType>();
	private List<StCoordData> mirrorPosList;
	private Dictionary<StCoordData, UISprite> mirrorSpriteDic;
	private int currentMirrorIndex, maxMirrorIndex;
	#endregion

	#region gravity
	private int xGravityValue, yGravityValue;
	private EMovingDirection gravityMovingDirection;
	#endregion

	#region turn
	private Tile touchedTile, willSwitchedTile;
	private Tile igniteAimedTile;
	private Tile randomTileForM5Match;
	private Vector2 touchedPos, positionStarted;
	private int aimRow, aimCol;
	private int xDirection, yDirection;
	private float timer;
	private float scoringTime;
	/// <summary>
	/// Both times scale with TimeManager.scoringTimeValue. With a value of 1, normal scoring takes
	/// 0.4 s and bomb making 0.8 s, twice as long.
	/// </summary>
	private float normalScoringTime { get { return 0.4f * TimeManager.scoringTimeValue; } }
	private float bombMakeScoringTime { get { return 0.8f * TimeManager.scoringTimeValue; } }
	private int bombAnimationPhase;
	private bool decayTileRemoving;
	private bool weakVirusAttacked;
	private int virusDeactivateCount;
	private int shuffleCount;
	private int continuousShuffleCount;
	private bool usePrintTileStatus = false;
	private bool mBonusTurnActivated;
	private bool bombIgnited;
	private bool endingEffectPlayed;
	private int restMoveCount;
	private int pickAxeRow, pickAxeCol, prevPickAxeRow, prevPickAxeCol;
	private EItemType pickAxeType;
	private Vector3 aniHidePosition, aniShowPosition;
	#endregion

	void Start()
	{
		atlas = AtlasLoader.Loader.atlas;
		targetManager = GameSceneTargetManager.Instance;
		bGridManager = BackgroundGridMaker.Instance;
		swampManager = SwampManager.Instance;
		effectMgr = GameSceneEffectManager.Instance;
		sound = GameSceneSound.Instance;

		MapData mData = GameManager.mapData;
		maxRow = mData.getRow();
		maxCol = mData.getCol();
		// Both tables must be allocated before the cell loop below writes into them.
		tileStatusTable = new ETileStatus[maxRow, maxCol];
		portalTable = new int[maxRow, maxCol];
		scoringTime = normalScoringTime;

		readyScoreBoard();
		readyTreasureTable();
		makeMaxRows();

		// When the map's gravity index has no data, gravity starts as Down. On this first call the
		// previous gravity values are both 0, so the reverse-portal check matches only if the new
		// values are also both 0.
		GravityData gd = GameDataManager.Instance.getGravityData(mData.gravityDataindex);
		setGravityDirType(gd != null ? gd.initialDirection : EGravityDirection.Down);

		// The template is hidden so that only its clones show on the board; makeOneTile activates
		// each clone.
		tileSample.gameObject.SetActive(false);
		List<ETileType> list = mData.getTileDataList();
		for (int index = 0; index < maxRow * maxCol; index++)
		{
			// The map list is stored column by column, with row changing fastest. With maxRow 9,
			// index 10 gives row 1, col 1.
			int row = index % maxRow;
			int col = index / maxRow;
			ETileType type = list[index];
			// The cell is playable but starts without a tile, so it is filled by falling tiles.
			if (type == ETileType.EmptyOnStart)
			{
				tileStatusTable[row, col] = ETileStatus.Normal;
			}
			else if (type >= ETileType.TypeOf_NormalTile)
			{
				tileStatusTable[row, col] = ETileStatus.Normal;
				Tile t = makeOneTile(row, col, true);
				int dwarfID = dwarfHere(row, col);
				// A positive dwarf ID takes priority, and the map's tile type is then not applied
				// to this tile.
				if (dwarfID > 0)
				{
					t.DwarfID = dwarfID;
				}
				else if (type != ETileType.Normal)
				{
					// 거미줄 밑의 블록은 줄이 끊어지면 드러난다.
					t.saveTileType();
					t.SetTileType(type);
				}
			}
			else
			{
				// The remaining types below TypeOf_NormalTile get no tile. Empty becomes an Empty
				// cell and everything else becomes Blocked.
				tileStatusTable[row, col] = (type == ETileType.Empty) ? ETileStatus.Empty : ETileStatus.Blocked;
			}
		}
		// makeOneTile added every starting tile to this list, so it is emptied once the initial
		// grid is built.
		newbieTileList.Clear();
		// Runs only after the whole starting grid exists.
		remakeTileCannotBeMatched();

		makePortal();
		makeBasketNMarble();
		makeGravityBomb();
		makeMirrors();
		// 상자, 난쟁이, 거울은 움직이지 않는 장애물: 그 밑 칸은 옆에서 비스듬히 채워진다.
		foreach (Tile t in tileTable.Values)
		{
			if (t.getTileType() == ETileType.Treasure || t.getTileType() == ETileType.DWARF || t.IsTileMirror)
			{
				tileStatusTable[t.getRow(), t.getCol()] = ETileStatus.Blocked;
			}
		}
		pickaxeGameStart();

		GameManager.Instance.addGameManagerListener(this);
		UserDataManager.Instance.addMessageReceiver(this);

		// A GameEndingManager must be present in the scene, because the next line calls it without
		// a null check.
		GameEndingManager endingManager = FindObjectOfType(typeof(GameEndingManager)) as GameEndingManager;
		endingManager.openingStart();
	}

	// 오프닝 바가 지나간 후 첫 낙하 시작
	public void openingFlagMoveEnded()
	{
		// On drop-block maps the before-game items, the magic brush and the tutorial are all
		// skipped.
		if (!GameManager.mapData.getIsDropBlock())
		{
			useBeforeGameItem();
			useMagicBrush();
			tutorialManager.tutorialStart();
		}
		// The status is set before tileMoveEnded so that call already sees Starting.
		GameManager.Instance.gameStatus = EGameStatus.Starting;
		tileMoveEnded();
	}

	/// <summary>
	/// Clones the hidden template under tileBoard and names it "row,col", for example "3,5". When
	/// _addToDic is false, the tile is not tracked and getTile returns null for its cell.
	/// </summary>
	Tile makeOneTile(int _row, int _col, bool _addToDic)
	{
		GameObject go = NGUITools.AddChild(tileBoard, tileSample.gameObject);
		go.SetActive(true);
		Tile t = go.GetComponent<Tile>();
		t.SetTilePosition(_row, _col);
		t.name = _row.ToString() + "," + _col.ToString();
		if (_addToDic)
		{
			tileTable[makeHashKey(_row, _col)] = t;
			newbieTileList.Add(t);
		}
		return t;
	}

	public Tile getTile(int _row, int _col)
	{
		string hashKey = makeHashKey(_row, _col);
		// Returns null for any cell without a stored tile, including coordinates outside the
		// board.
		return tileTable.ContainsKey(hashKey) ? tileTable[hashKey] : null;
	}

	public List<Tile> getAllTile()
	{
		// Returns a new list, so callers can change it without touching tileTable.
		return new List<Tile>(tileTable.Values);
	}

	ETileStatus tileStatus(int _row, int _col)
	{
		// Coordinates outside the board report Boundary instead of indexing the array, so
		// edge-neighbour checks need no separate range test.
		if (_row < 0 || _row >= maxRow || _col < 0 || _col >= maxCol)
		{
			return ETileStatus.Boundary;
		}
		return tileStatusTable[_row, _col];
	}

	/// <summary>
	/// Movement is Horizontal whenever the new x value is nonzero. A change to the exact opposite,
	/// such as (0,1) to (0,-1), also calls reversePortal.
	/// </summary>
	public void setGravityDirType(EGravityDirection _dir)
	{
		int prevX = xGravityValue;
		int prevY = yGravityValue;
		Utility.setGravityValue(_dir, out xGravityValue, out yGravityValue);
		gravityMovingDirection = (xGravityValue != 0) ? EMovingDirection.Horizontal : EMovingDirection.Vertical;
		mirrorManager.setGravityValue(xGravityValue, yGravityValue);
		// 반대 방향이면 포탈의 입구와 출구가 바뀐다.
		if (prevX == -xGravityValue && prevY == -yGravityValue)
		{
			reversePortal();
		}
	}

	#region items
	// 바이러스 정지, 중력 고정 아이템이 유지되는 턴 수
	private const int ITEM_EFFECT_TURN = 3;

	/// <summary>
	/// Adds range, virus stop, gravity freeze and the two pickaxe items to activatedItemList.
	/// Shuffles and bomb items act at once and are never recorded, so afterItemUseAction ignores
	/// them. Any other type does nothing here.
	/// </summary>
	void itemUseAction(EItemType _type)
	{
		switch (_type)
		{
		case EItemType.InGame_AddRange:
			activatedItemList.Add(_type);
			break;
		case EItemType.InGame_DeactivateVirus:
			activatedItemList.Add(_type);
			// Virus stop and gravity freeze both last ITEM_EFFECT_TURN turns.
			virusDeactivateCount = ITEM_EFFECT_TURN;
			break;
		case EItemType.InGame_FreezeGravity:
			activatedItemList.Add(_type);
			gManager.disableGravity(ITEM_EFFECT_TURN);
			break;
		case EItemType.InGame_RemoveOneArea:
		case EItemType.InGame_RemoveAreas:
			activatedItemList.Add(_type);
			pickaxeReady(_type);
			GameSceneItemUIManager itemManager = FindObjectOfType(typeof(GameSceneItemUIManager)) as GameSceneItemUIManager;
			// The item UI is optional, and notifying it is skipped when none is found.
			if (itemManager != null)
			{
				itemManager.pickaxeReady();
			}
			break;
		case EItemType.InGame_Shuffle:
			shuffleAllTile(false, true);
			break;
		case EItemType.InGame_BombShuffle:
			shuffleAllTile(true, true);
			break;
		case EItemType.InGame_M5:
		case EItemType.InGame_M6:
		case EItemType.InGame_8Combo:
			makeBomb(_type);
			break;
		}
	}

	// 시간이 지나거나 사용이 끝난 아이템 정리
	public void afterItemUseAction(EItemType _type)
	{
		// Remove drops only one entry, so an item that was added twice needs two calls to clear.
		if (!activatedItemList.Contains(_type))
		{
			return;
		}
		activatedItemList.Remove(_type);
		if (_type == EItemType.InGame_DeactivateVirus)
		{
			virusDeactivateCount = 0;
		}
		GameSceneItemUIManager itemManager = FindObjectOfType(typeof(GameSceneItemUIManager)) as GameSceneItemUIManager;
		if (itemManager != null)
		{
			itemManager.refreshItem();
		}
	}

	void useBeforeGameItem()
	{
		foreach (EItemType type in GameManager.mapData.itemBeforeGameList)
		{
			dropItemIfPossible(type);
		}
	}

	// 한 색(마지막 색)을 없애는 붓 : 그 색 블록을 남은 색으로 다시 칠한다.
	void useMagicBrush()
	{
		if (!GameManager.Instance.useItem(EItemType.BGame_RemoveOneColorPermanant))
		{
			return;
		}
		// Takes the last colour index: with 5 colours this is colour 4. Each tile of that colour
		// is reshuffled repeatedly until its colour differs.
		ETileColor removedColor = (ETileColor)(GameManager.mapData.getColorCount() - 1);
		foreach (Tile t in tileTable.Values)
		{
			while (t.getTileColor() == removedColor)
			{
				t.ShuffleTile();
			}
		}
		// Recolouring can create or break matches, so the board is checked again afterwards.
		remakeTileCannotBeMatched();
	}

	void makeBomb(EItemType _type)
	{
		// Item types not listed below keep the random bomb type. Both combo items of each kind
		// give Explosive_7COMBO.
		ETileType bombType = randomBombType;
		switch (_type)
		{
		case EItemType.BGame_M4:
			bombType = ETileType.Bomb_M4;
			break;
		case EItemType.BGame_M5:
		case EItemType.InGame_M5:
			bombType = ETileType.Bomb_M5;
			break;
		case EItemType.BGame_M6:
		case EItemType.InGame_M6:
			bombType = ETileType.Bomb_M6;
			break;
		case EItemType.BGame_7Combo:
		case EItemType.BGame_8Combo:
		case EItemType.InGame_8Combo:
			bombType = ETileType.Explosive_7COMBO;
			break;
		}
		makeBombWithAnimation(bombType);
	}

	void makeBombWithAnimation(ETileType _bombType)
	{
		List<Tile> list = makeRandomTiles(1, ETileType.Normal);
		// With no Normal tile available, no bomb is made and no sound plays.
		if (list.Count <= 0)
		{
			return;
		}
		Tile t = list[0];
		t.SetTileType(_bombType);
		// The new bomb is marked protected, as are the ending bombs.
		t.isProtected = true;
		bombMakeAnimation(t);
		sound.playSound(EGameSceneSound.CreateBomb);
	}
	#endregion

	#region aiming
	// 흐려진 타일들 중 조준하는 폭탄만 밝게
	void startAiming(Tile _t, bool _value)
	{
		// The aimed bomb stays fully opaque while the other tiles drop to half alpha.
		_t.tileAlpha = _value ? 1.0f : 0.5f;
	}

	void setIsAimed(Tile _t, ETileType _aimingType, bool _isCombo, bool _isDecayed)
	{
		_t.setGrowingBigger(true);
		if (_isDecayed)
		{
			// Decayed targets get a spawned effect object. Other targets get the combo or normal
			// aim effect at the tile's position.
			effectMgr.makeEffectObj(effectMgr.objDecayAimed, _t.transform.localPosition, effectMgr.gameObject, true);
		}
		else
		{
			effectMgr.ShowEffect(_isCombo ? effectMgr.comboAim : effectMgr.normalAim, _t.transform.localPosition, 0);
		}
	}

	void setIsAimedDelay(Tile _t, ETileType _aimingType, bool _isCombo, bool _isDecayed, float _delay)
	{
		this.Invoke("setIsAimedWithParameter", new TileAimParameter(_t, _aimingType, _isCombo, _isDecayed), _delay);
	}

	void setIsAimedWithParameter(TileAimParameter _p)
	{
		// The delayed call does nothing if the game has left Aiming by the time it fires.
		if (GameManager.Instance.gameStatus == EGameStatus.Aiming)
		{
			setIsAimed(_p.tile, _p.aimType, _p.isComposed, _p.isDecayed);
		}
	}

	void resetIsAimed()
	{
		foreach (Tile t in tileTable.Values)
		{
			// Only tiles currently flagged as aimed are shrunk back.
			if (t.isAimed)
			{
				t.setGrowingBigger(false);
			}
		}
	}
	#endregion

	#region combo & ending
	void comboAnimation(int _addedPhaseCount, int _currentPhaseCount, ETileType _explosiveType)
	{
		// No animation below a total of 2. From 2 on, the label pops from 1.3 scale back to 1 over
		// 0.25 s.
		if (_currentPhaseCount < 2)
		{
			return;
		}
		GameObject label = uiManager.comboLabel.gameObject;
		label.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
		TweenScale ts = TweenScale.Begin(label, 0.25f, Vector3.one);
		ts.method = UITweener.Method.EaseOut;
	}

	void comboAnimationEnd()
	{
		TweenAlpha.Begin(uiManager.comboLabel.gameObject, 0.3f, 0f);
	}

	// 데미지 배수는 이 버전에 없다.
	void multiplyDamageEnded()
	{
	}

	void tileGravityChangeAction(Tile _t)
	{
		Vector3 origin = Utility.PositionWithRowNCol(_t.getRow(), _t.getCol());
		// Starts the tile 0.3 tile heights above its cell and eases it back down over 0.3 s.
		_t.transform.localPosition = origin + new Vector3(0f, GameManager.Instance.GetTileSize().y * 0.3f, 0f);
		TweenPosition tp = TweenPosition.Begin(_t.gameObject, 0.3f, origin);
		tp.method = UITweener.Method.EaseIn;
	}

	void endingEffectReady(int _finalMoveCount)
	{
		endingEffectPlayed = false;
		// Moves left over, for example a limit of 20 with 15 used gives 5.
		restMoveCount = GameManager.Instance.getMoveCountLimit() - _finalMoveCount;
	}

	// 남은 이동 횟수만큼 일반 블록을 폭탄으로 바꾼다.
	void replaceNormalBlockToExplosiveWithRestCount()
	{
		// The ending status is set even when no moves remain. makeRandomTiles may return fewer
		// tiles than requested, and each tile it returns becomes a random protected bomb.
		GameManager.Instance.endingStatus = EGameEndingStatus.Succeeded_Explosive;
		if (restMoveCount <= 0)
		{
			return;
		}
		foreach (Tile t in makeRandomTiles(restMoveCount, ETileType.Normal))
		{
			t.SetTileType(randomBombType);
			t.isProtected = true;
		}
		sound.playSound(EGameSceneSound.ExplosiveAppear);
	}

	bool igniteEndingExplosive()
	{
		// Passes true for both arguments to igniteAllRestBomb.
		return igniteAllRestBomb(true, true);
	}
	#endregion
}
