/*
 * Loads a fixed set of XML tables into in-memory lookups when the singleton is first built, and
 * stores the player's stage progress through Utility's key-value storage. The constructor builds
 * the ordered list of table names, reads saved progress, then passes each table's node list to
 * loadData. loadData picks a parser from the name's position in that list. Most parsers clear
 * their own collection and then refill it, so calling loadData again for one table reloads only
 * that table. The getters then serve map, item, reward, achievement, daily bonus, tutorial and
 * wicked-stage data, most of them returning null for unknown keys.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using FiveRocksUnity;
using UnityEngine;

/// <summary>
/// Holds every parsed game table plus the saved progress indexes, reached through the lazily
/// created Instance.
/// </summary>
public class GameDataManager
{
	/// <summary>
	/// Created on the first read of Instance; every static accessor below goes through it.
	/// </summary>
	private static GameDataManager singletonInstance;

	/// <summary>
	/// Chooses in the constructor whether tables come from saved XML strings or from bundled
	/// resources.
	/// </summary>
	private EGameDataLoadingType dataLoadingType;
	/// <summary>
	/// True only if every table in fileSrcList was found and loaded; one missing table leaves it
	/// false.
	/// </summary>
	private bool mIsDataLoaded = false;

	public static string GAME_VERSION = "1.24";

	#region MapData
	/// <summary>
	/// Number of nodes added to mapDataTable by the last map load, returned by mapDataCount.
	/// </summary>
	private int mapCount;
	/// <summary>
	/// Last index passed to saveIndex, whether or not it was a clear; persisted under
	/// currentIndexFileName.
	/// </summary>
	private int mCurrentClearedIndex;
	/// <summary>
	/// Highest index saved with _isCleared set; it only grows, except through resetSavedMap.
	/// </summary>
	private int mMaxReachedIndex;

	/// <summary>
	/// Table names in a fixed order; a name's position is also its ELoadingDataType value in
	/// loadData.
	/// </summary>
	private List<string> fileSrcList;

	/// <summary>
	/// Keyed by chapter and level; each MapData also carries a running index taken from its node
	/// order in the table.
	/// </summary>
	private Dictionary<MapKey, MapData> mapDataTable = new Dictionary<MapKey, MapData>();

	/// <summary>
	/// Positioned by each entry's own index, so getProbData can read it by list position.
	/// </summary>
	private List<TreasureProbData> treasureProbDataList = new List<TreasureProbData>();

	/// <summary>
	/// Before-game and in-game items are kept apart; getTargetDic picks one by kind or by the item
	/// type's numeric range.
	/// </summary>
	private Dictionary<EItemType, ItemMetaData> itemBeforeGameDic = new Dictionary<EItemType, ItemMetaData>();
	private Dictionary<EItemType, ItemMetaData> itemInGameDic = new Dictionary<EItemType, ItemMetaData>();
	private Dictionary<int, ItemGemData> itemCurrencyDic = new Dictionary<int, ItemGemData>();
	private Dictionary<int, ItemEtcData> itemETCDic = new Dictionary<int, ItemEtcData>();

	private ScoreManager mScoreManager = new ScoreManager();

	private Dictionary<int, BossData> bossDataDic = new Dictionary<int, BossData>();
	private Dictionary<int, GravityData> gravityDataDic = new Dictionary<int, GravityData>();
	private Dictionary<int, MarbleData> marbleDataDic = new Dictionary<int, MarbleData>();

	private Dictionary<EGameRewardType, int> rewardDic = new Dictionary<EGameRewardType, int>();

	private Dictionary<int, OnMapRewardData> onMapRewardDic = new Dictionary<int, OnMapRewardData>();

	private Dictionary<int, ExpData> expTableDic = new Dictionary<int, ExpData>();

	private EtcGameData etcData = new EtcGameData();

	private Dictionary<int, TicketData> ticketDataDic = new Dictionary<int, TicketData>();

	private Dictionary<int, AchievementData> achievementDataDic = new Dictionary<int, AchievementData>();
	private Dictionary<int, AchievementExData> achievementExDataDic = new Dictionary<int, AchievementExData>();

	// daily bonus
	private Dictionary<int, DailyBonusData> dailyBonusDic = new Dictionary<int, DailyBonusData>();

	/// <summary>
	/// Tutorial steps grouped by map ID, each list sorted by ascending step index after loading.
	/// </summary>
	private Dictionary<int, List<TutorialData>> tutorialDataListDic = new Dictionary<int, List<TutorialData>>();

	private Dictionary<int, StageEventData> stageEventDataDic = new Dictionary<int, StageEventData>();
	#endregion

	#region SaveData
	/// <summary>
	/// Storage keys for the two progress values; they are set in loadPlayedIndex, which must run
	/// before saveIndex.
	/// </summary>
	private string currentIndexFileName;
	private string maxIndexFileName;

	public static int MAX_CHAPTER_INDEX = 2;
	#endregion

	#region Wicked Stage
	/// <summary>
	/// Wicked stages use the same MapData and MapKey layout as normal maps but are kept in a
	/// separate table and count.
	/// </summary>
	private int wickedStageMapCount			= 0;
	private Dictionary<MapKey, MapData> wickedStageMapDataTable = new Dictionary<MapKey, MapData>();

	/// <summary>
	/// -1 means no wicked stage cleared yet; it is also the value written on first launch.
	/// </summary>
	private int mMaxClearedWickedStageIndex;
	private string maxWickedStageIndexFileName;
	#endregion

	private Dictionary<int, TimeBombData> timeBombDataDic = new Dictionary<int, TimeBombData>();

	public static int STAGE_EVENT_INDEX_LAST_TICKET_POPUP_START = 99999;
	#region Constructor
	/// <summary>
	/// Order matters: setSrcList must fill the name list before any load, because loadData resolves
	/// each table by its position in that list.
	/// </summary>
	public GameDataManager()
	{
		this.setSrcList();

		this.loadPlayedIndex();

		this.dataLoadingType = EGameDataLoadingType.InResource;

		if(this.dataLoadingType == EGameDataLoadingType.InWeb)
		{
			this.mIsDataLoaded = this.loadAllDataInSavedXML();
		}
		else if(this.dataLoadingType == EGameDataLoadingType.InResource)
		{
			this.mIsDataLoaded = this.loadAllDataInResource();
		}
	}

	/// <summary>
	/// The first read builds the instance and loads every table synchronously, so that read carries
	/// the whole loading cost.
	/// </summary>
	public static GameDataManager Instance
	{
		get
		{
			if(singletonInstance == null)
			{
				singletonInstance = new GameDataManager();
				if(singletonInstance == null)
				{
					CGLog.Normal("GameDataManager make FAIL.");
				}
			}
			return singletonInstance;
		}
	}

	public EGameDataLoadingType gameDataLoadingType { get { return this.dataLoadingType; } }

	public ScoreManager _getScoreManager
	{
		get { return this.mScoreManager; }
	}

	/// <summary>
	/// Shortcut for Instance._getScoreManager; reading it also triggers the first load if nothing
	/// has been built yet.
	/// </summary>
	public static ScoreManager scoreManager
	{
		get { return GameDataManager.Instance._getScoreManager; }
	}

	public bool isDataLoaded
	{
		get { return this.mIsDataLoaded; }
	}
	#endregion Constructor

	/// <summary>
	/// Returns at once if the list already exists, so the order is built only once per instance.
	/// </summary>
	private void setSrcList()
	{
		if(this.fileSrcList != null)
		{
			return;
		}

		this.fileSrcList = new List<string>();

		// Only the platform flag changes which file is read; the entry still sits at the same
		// position, so it still maps to MapData.
		if(Utility.ANDROID_GOOGLE_PLAY)
		{
			this.fileSrcList.Add("mapdata-table");
		}
		else
		{
			this.fileSrcList.Add("mapdata-table-amazon");
		}
		this.fileSrcList.Add("treasure-table");
		this.fileSrcList.Add("beforegame-table");
		this.fileSrcList.Add("ingame-table");

		// Both branches add two names in the same order, keeping the currency and other-item
		// positions fixed.
		if(Utility.ANDROID_GOOGLE_PLAY)
		{
			this.fileSrcList.Add("currency-android-table");
			this.fileSrcList.Add("otheritem-android-table");
		}
		else
		{
			this.fileSrcList.Add("currency-table");
			this.fileSrcList.Add("otheritem-table");
		}

		this.fileSrcList.Add("score-table");
		this.fileSrcList.Add("boss-table");
		this.fileSrcList.Add("gravity-table");
		this.fileSrcList.Add("marble-table");
		this.fileSrcList.Add("mapreward-table");
		this.fileSrcList.Add("exp-table");
		this.fileSrcList.Add("etc-table");
		this.fileSrcList.Add("ticket-table");
		this.fileSrcList.Add("achievement-table");
		this.fileSrcList.Add("achievement-ex-table");
		this.fileSrcList.Add("daily-table");
		this.fileSrcList.Add("tutorial-table");
		this.fileSrcList.Add("stage-event-table");
		this.fileSrcList.Add("wickedstage-table");
		this.fileSrcList.Add("timebomb-table");
	}
	public List<string> allDataSrcList { get { return this.fileSrcList; } }

	/// <summary>
	/// Reads both saved progress indexes and the wicked-stage index, and writes starting values for
	/// any that are missing.
	/// </summary>
	private void loadPlayedIndex()
	{
		this.currentIndexFileName = "cur_index";
		this.maxIndexFileName = "masjfkgjjxadfjgkasf_djfgibdghnfix";
		this.mCurrentClearedIndex = Utility.loadValue<int>(this.currentIndexFileName);
		this.mMaxReachedIndex = Utility.loadValue<int>(this.maxIndexFileName);
		// If either value is not positive, saveIndex(0, true) sets current to 0 and writes both
		// keys. Example: max 0 and current 0 stay 0 and are saved. Max 4 with current 0 keeps max
		// at 4, because 4 <= 0 is false.
		if(this.mCurrentClearedIndex <= 0 || this.mMaxReachedIndex <= 0)
		{
			this.saveIndex(0, true);
		}

		// The reported level is one above the zero-based index, so max index 0 reports level 1.
		FiveRocks.SetUserLevel(this.mMaxReachedIndex + 1);
		//Wicked stage 관련 로직
		this.maxWickedStageIndexFileName = "testestest";
		// Uses presence of the key instead of a value check, because -1 is a valid stored value
		// here.
		if(!Utility.isValueStored(this.maxWickedStageIndexFileName))
		{
			this.mMaxClearedWickedStageIndex = -1;
			this.saveWickedStageIndex(-1, true);
		}
		else
		{
			this.mMaxClearedWickedStageIndex = Utility.loadValue<int>(this.maxWickedStageIndexFileName);
		}
	}
	public int currentClearedIndex
	{
		get { return this.mCurrentClearedIndex; }
	}
	public int maxReachedIndex
	{
		get { return this.mMaxReachedIndex; }
	}

	public int maxClearedWickedStageIndex
	{
		get { return this.mMaxClearedWickedStageIndex; }
	}
	/// <summary>
	/// Reads each table as an XML string saved under its own name. The first empty string, or the
	/// first parse exception, stops the loop and returns false, leaving earlier tables loaded.
	/// </summary>
	private bool loadAllDataInSavedXML()
	{
		foreach(string srcPath in this.fileSrcList)
		{
			string xmlString = Utility.loadValue<string>(srcPath);
			if(xmlString == null || xmlString.Equals(string.Empty))
			{
				return false;
			}

			// Parsing the string sits outside the try, so only exceptions thrown by the table
			// parsers become a false result.
			XmlNodeList nodeList = Utility.GetXmlNodeListWithString(xmlString);
			try
			{
				this.loadData(srcPath, nodeList);
			}
			catch
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Public so a single table can be fed in from outside; names not in fileSrcList are ignored.
	/// </summary>
	public void loadData(string _src, System.Xml.XmlNodeList _nodeList)
	{
		if(!this.fileSrcList.Contains(_src))
		{
			return;
		}

		// The cast assumes ELoadingDataType lists its members in the same order as fileSrcList.
		// Example: "treasure-table" is at position 1 and so becomes TreasureProb. Adding or moving
		// a table means changing both at the same position.
		ELoadingDataType dataType = (ELoadingDataType)this.fileSrcList.IndexOf(_src);
		CGLog.Normal("LOADDATA " + dataType);
		if(dataType == ELoadingDataType.MapData)
		{
			this.loadAllMapData(_nodeList);
		}
		else if(dataType == ELoadingDataType.TreasureProb)
		{
			this.loadAllTreasureProbData(_nodeList);
		}
		else if(dataType == ELoadingDataType.ItemBeforeGame)
		{
			this.loadItemData(EItemKindType.BeforeGame, _nodeList);
		}
		else if(dataType == ELoadingDataType.ItemInGame)
		{
			this.loadItemData(EItemKindType.InGame, _nodeList);
		}
		else if(dataType == ELoadingDataType.ItemCurrency)
		{
			this.loadCurrencyData(_nodeList);
		}
		else if(dataType == ELoadingDataType.ItemETC)
		{
			this.loadEtcItemData(_nodeList);
		}
		else if(dataType == ELoadingDataType.ScoreTable)
		{
			this.loadScoreTable(_nodeList);
		}
		else if(dataType == ELoadingDataType.BossData)
		{
			this.loadAllBossData(_nodeList);
		}
		else if(dataType == ELoadingDataType.GravityData)
		{
			this.loadAllGravityData(_nodeList);
		}
		else if(dataType == ELoadingDataType.MarbleData)
		{
			this.loadAllMarbleData(_nodeList);
		}
		else if(dataType == ELoadingDataType.OnMapRewardData)
		{
			this.loadAllOnMapRewardData(_nodeList);
		}
		else if(dataType == ELoadingDataType.ExpTable)
		{
			this.loadAllExpData(_nodeList);
		}
		else if(dataType == ELoadingDataType.EtcGameData)
		{
			this.loadEtcGameData(_nodeList);
		}
		else if(dataType == ELoadingDataType.TicketData)
		{
			this.loadAllTicketData(_nodeList);
		}
		else if(dataType == ELoadingDataType.AchievementData)
		{
			this.loadAllAchieveData(_nodeList);
		}
		else if(dataType == ELoadingDataType.AchievementExData)
		{
			this.loadAllAchieveExData(_nodeList);
		}
		else if(dataType == ELoadingDataType.DailyBonusData)
		{
			this.loadAllDailyBonusData(_nodeList);
		}
		else if(dataType == ELoadingDataType.TutorialData)
		{
			this.loadAllTutorialData(_nodeList);
		}
		else if(dataType == ELoadingDataType.StageEventData)
		{
			this.loadAllStageEventData(_nodeList);
		}
		else if(dataType == ELoadingDataType.WickedStageMapData)
		{
			this.loadAllWickedStageMapData(_nodeList);
		}
		else if(dataType == ELoadingDataType.TimeBombData)
		{
			this.loadAllTimeBombData(_nodeList);
		}
	}

	/// <summary>
	/// Stops at the first resource that yields no node list and returns false. Exceptions from the
	/// parsers, such as duplicate dictionary keys, are not caught here and leave the constructor.
	/// </summary>
	private bool loadAllDataInResource()
	{
		foreach(string str in fileSrcList)
		{
			XmlNodeList nodeList = Utility.GetXmlNodeListAt(str);
			if(nodeList == null)
			{
				return false;
			}

			this.loadData(str, nodeList);
		}
		return true;
	}

	/// <summary>
	/// Returns normal progress to index 0 and the wicked-stage record to -1. saveIndex rewrites
	/// both normal keys, but only the wicked value held in memory is set to -1 here.
	/// </summary>
	public void resetSavedMap()
	{
		Utility.resetSavedData(this.maxIndexFileName);
		this.mMaxReachedIndex = 0;

		this.saveIndex(0, true);

		Utility.resetSavedData(this.maxWickedStageIndexFileName);
		this.mMaxClearedWickedStageIndex = -1;
	}

	/// <summary>
	/// Always records _index as the current index. The maximum moves only on a clear at or above
	/// it. Example: with max 5, saveIndex(7, true) makes max 7 and reports level 8, while
	/// saveIndex(3, true) leaves max 5 and sets current to 3.
	/// </summary>
	public void saveIndex(int _index, bool _isCleared)
	{
		if(this.mMaxReachedIndex <= _index && _isCleared)
		{
			this.mMaxReachedIndex = _index;
			FiveRocks.SetUserLevel(this.mMaxReachedIndex + 1);
			Utility.saveValue<int>(this.maxIndexFileName, this.mMaxReachedIndex);
		}
		
		this.mCurrentClearedIndex = _index;
		Utility.saveValue<int>(this.currentIndexFileName, this.mCurrentClearedIndex);
	}

	/// <summary>
	/// Wicked When Cleared
	/// </summary>
	public void saveWickedStageIndex(int _index, bool _isCleared)
	{
		// Same rule as saveIndex for the maximum, but nothing is stored when _isCleared is false
		// or _index is below the record.
		if(this.mMaxClearedWickedStageIndex <= _index && _isCleared)
		{
			this.mMaxClearedWickedStageIndex = _index;
			Utility.saveValue<int>(this.maxWickedStageIndexFileName, this.mMaxClearedWickedStageIndex);
		}
	}

	#region Load Data
	/// <summary>
	/// Rebuilds the map table from scratch. A repeated chapter-and-level pair makes Dictionary.Add
	/// throw.
	/// </summary>
	private void loadAllMapData(XmlNodeList _nodeList)
	{
		this.mapCount = 0;
		this.mapDataTable.Clear();

		int mapIndexer = 0;
		foreach(XmlNode node in _nodeList)
		{
			// The running index follows node order, so it sets which map counts as next in
			// getNextMapData, whatever the chapter and level values are.
			MapData mapData = new MapData(node, mapIndexer++);

			MapKey mapKey = new MapKey(mapData.getChapter(), mapData.getLevel());

			this.mapDataTable.Add(mapKey, mapData);
			++this.mapCount;
		}
	}
	/// <summary>
	/// List.Insert needs each entry's index to be no greater than the number already inserted, so
	/// entries should come in ascending index order from 0, one per index.
	/// </summary>
	private void loadAllTreasureProbData(XmlNodeList _nodeList)
	{
		this.treasureProbDataList.Clear();

		foreach(XmlNode node in _nodeList)
		{
			TreasureProbData treasureProbData = new TreasureProbData(node);
			this.treasureProbDataList.Insert(treasureProbData.index, treasureProbData);
		}
	}

	private Dictionary<EItemType, ItemMetaData> getTargetDic(EItemKindType _kindType)
	{
		return (_kindType == EItemKindType.BeforeGame ? this.itemBeforeGameDic : this.itemInGameDic);
	}
	/// <summary>
	/// Range checks on the enum's numeric value: 0 to 6 go to the before-game dictionary, 100 to
	/// 106 to the in-game dictionary, and anything else returns null.
	/// </summary>
	private Dictionary<EItemType, ItemMetaData> getTargetDic(EItemType _type)
	{
		Dictionary<EItemType, ItemMetaData> targetDic = null;
		if((int)_type > -1 && (int)_type < 7)
		{
			targetDic = this.itemBeforeGameDic;
		}
		else if((int)_type > 99 && (int)_type < 107)
		{
			targetDic = this.itemInGameDic;
		}
		return targetDic;
	}
	/// <summary>
	/// Clears only the dictionary for this kind; a repeated item type within one table makes Add
	/// throw.
	/// </summary>
	private void loadItemData(EItemKindType _kindType, XmlNodeList _nodeList)
	{
		Dictionary<EItemType, ItemMetaData> targetDic = this.getTargetDic(_kindType);

		targetDic.Clear();

		foreach(XmlNode node in _nodeList)
		{
			ItemMetaData data = new ItemMetaData(node, _kindType);

			EItemType key = data.itemType;
			targetDic.Add(key, data);
		}
	}

	private void loadCurrencyData(XmlNodeList _nodeList)
	{
		this.itemCurrencyDic.Clear();

		foreach(XmlNode node in _nodeList)
		{
			ItemGemData gemData = new ItemGemData(node);
			int key = gemData.id;
			this.itemCurrencyDic.Add(key, gemData);
		}
	}
	private void loadEtcItemData(XmlNodeList _nodeList)
	{
		this.itemETCDic.Clear();

		foreach(XmlNode node in _nodeList)
		{
			ItemEtcData data = new ItemEtcData(node);

			int key = data.index;
			this.itemETCDic.Add(key, data);
		}
	}

	/// <summary>
	/// Passes only the first node to the score manager; any further nodes are ignored.
	/// </summary>
	private void loadScoreTable(XmlNodeList _nodeList)
	{
		foreach(XmlNode node in _nodeList)
		{
			if(this.mScoreManager != null)
			{
				this.mScoreManager.setData(node);
				break;
			}
		}
	}

	private void loadAllBossData(XmlNodeList _nodeList)
	{
		this.bossDataDic.Clear();
		foreach(XmlNode node in _nodeList)
		{
			BossData data = new BossData(node);
			this.bossDataDic.Add(data.index, data);
		}
	}

	private void loadAllGravityData(XmlNodeList _nodeList)
	{
		this.gravityDataDic.Clear();
		foreach(XmlNode node in _nodeList)
		{
			GravityData data = new GravityData(node);
			this.gravityDataDic.Add(data.index, data);
		}
	}

	private void loadAllMarbleData(XmlNodeList _nodeList)
	{
		this.marbleDataDic.Clear();
		foreach(XmlNode node in _nodeList)
		{
			MarbleData data = new MarbleData(node);
			this.marbleDataDic.Add(data.index, data);
		}
	}

	private void loadAllOnMapRewardData(XmlNodeList _nodeList)
	{
		this.onMapRewardDic.Clear();

		foreach(XmlNode node in _nodeList)
		{
			OnMapRewardData data = new OnMapRewardData(node);

			this.onMapRewardDic.Add(data.index, data);
		}
	}

	private void loadAllExpData(XmlNodeList _nodeList)
	{
		this.expTableDic.Clear();

		foreach(XmlNode node in _nodeList)
		{
			ExpData data = new ExpData(node);

			this.expTableDic.Add(data.level, data);
		}
	}

	/// <summary>
	/// Reads only the first node into the existing EtcGameData object. An empty or null list logs
	/// an error and keeps the earlier values.
	/// </summary>
	private void loadEtcGameData(XmlNodeList _nodeList)
	{
		if(_nodeList == null || _nodeList.Count <= 0)
		{
			CGLog.Error("CANNOT FIND NODELIST FOR EtcGameData");
			return;
		}

		if(this.etcData == null)
		{
			CGLog.Error("EtcGameData ISN'T INITIALIZED");
			return;
		}

		XmlNode node = _nodeList[0];

		this.etcData.setDataByXmlNode(node);
	}

	/// <summary>
	/// Keyed by map ID rather than row index. When two rows share a map ID, the earlier row is kept
	/// and the later one is logged and skipped.
	/// </summary>
	private void loadAllTicketData(XmlNodeList _nodeList)
	{
		this.ticketDataDic.Clear();

		foreach(XmlNode node in _nodeList)
		{
			TicketData data = new TicketData(node);
			if(this.ticketDataDic.ContainsKey(data.mapID))
			{
				CGLog.Warning("TicketData Conflict in MapID " + data.mapID + ": Indexes is " + data.index + " and " + this.ticketDataDic[data.mapID].index);
				continue;
			}

			this.ticketDataDic.Add(data.mapID, data);
		}
	}
	
	private void loadAllAchieveData(XmlNodeList _nodeList)
	{
		this.achievementDataDic.Clear();

		foreach(XmlNode node in _nodeList)
		{
			AchievementData data = new AchievementData(node);
			this.achievementDataDic.Add(data.index, data);
		}
	}

	private void loadAllAchieveExData(XmlNodeList _nodeList)
	{
		this.achievementExDataDic.Clear();

		foreach(XmlNode node in _nodeList)
		{
			AchievementExData data = new AchievementExData(node);
			this.achievementExDataDic.Add(data.index, data);
		}
	}

	/// <summary>
	/// Keeps at most seven entries per phase, taken in table order. Example: nine rows of phase 2
	/// keep the first seven, and the other two are dropped without a log.
	/// </summary>
	private void loadAllDailyBonusData(XmlNodeList _nodeList)
	{
		this.dailyBonusDic.Clear();

		foreach(XmlNode node in _nodeList)
		{
			DailyBonusData data = new DailyBonusData(node);
			// Counts entries already stored for this phase by scanning the whole dictionary each
			// time, so load cost grows with table size squared.
			List<DailyBonusData> alreadyDailyList = this.getAllDailyBonusData(data.phase);

			if(alreadyDailyList.Count < 7)
				this.dailyBonusDic.Add(data.index, data);
		}
	}

	/// <summary>
	/// Clears the old lists before dropping them from the dictionary, so any list handed out
	/// earlier by getTutorialDataList is emptied too.
	/// </summary>
	private void loadAllTutorialData(XmlNodeList _nodeList)
	{
		foreach(List<TutorialData> list2Stop in this.tutorialDataListDic.Values)
		{
			list2Stop.Clear();
		}
		this.tutorialDataListDic.Clear();

		foreach(XmlNode node in _nodeList)
		{
			TutorialData data = new TutorialData(node);
			// Groups rows by map ID, creating a list the first time an ID appears.
			List<TutorialData> curList = this.tutorialDataListDic.ContainsKey(data.mapID) ? this.tutorialDataListDic[data.mapID] : null;
			if(curList == null)
			{
				curList = new List<TutorialData>();

				curList.Add(data);
				this.tutorialDataListDic.Add(data.mapID, curList);
			}
			else
			{
				curList.Add(data);

				this.tutorialDataListDic[data.mapID] = curList;
			}
		}

		// Sorts each map's steps by ascending index, with null entries placed first.
		foreach(List<TutorialData> list2Sort in this.tutorialDataListDic.Values)
		{
			list2Sort.Sort((TutorialData _left, TutorialData _right) => {
				if(_left == null && _right == null)
				{
					return 0;
				}
				else if(_left == null)
				{
					return -1;
				}
				else if(_right == null)
				{
					return 1;
				}
				else if(_left.index > _right.index)
				{
					return 1;
				}
				else if(_left.index < _right.index)
				{
					return -1;
				}

				return 0;
			});
		}
	}

	/// <summary>
	/// Same first-row-wins rule per map ID as the ticket table, with a warning for each skipped
	/// row.
	/// </summary>
	private void loadAllStageEventData(XmlNodeList _nodeList)
	{
		this.stageEventDataDic.Clear();

		foreach(XmlNode node in _nodeList)
		{
			StageEventData data = new StageEventData(node);
			if(this.stageEventDataDic.ContainsKey(data.mapID))
			{
				CGLog.Warning("StageEventData Conflict in MapID " + data.mapID + ": Indexes is " + data.index + " and " + this.stageEventDataDic[data.mapID].index);
				continue;
			}

			this.stageEventDataDic.Add(data.mapID, data);
		}
	}

	/// <summary>
	/// Built like loadAllMapData but in its own table, with its own running index that starts again
	/// at 0.
	/// </summary>
	private void loadAllWickedStageMapData(XmlNodeList _nodeList)
	{
		this.wickedStageMapCount = 0;
		this.wickedStageMapDataTable.Clear();

		int mapIndexer = 0;
		foreach(XmlNode node in _nodeList)
		{
			MapData mapData = new MapData(node, mapIndexer++);
			// Tags each map as a wicked stage so code handed this MapData can tell it apart from a
			// normal map.
			mapData.setStageType(EStageType.WickedStage);
			MapKey mapKey = new MapKey(mapData.getChapter(), mapData.getLevel());

			this.wickedStageMapDataTable.Add(mapKey, mapData);
			++this.wickedStageMapCount;
		}
	}

	private void loadAllTimeBombData(XmlNodeList _nodeList)
	{
		this.timeBombDataDic.Clear();

		foreach(XmlNode node in _nodeList)
		{
			TimeBombData data = new TimeBombData(node);

			this.timeBombDataDic.Add(data.index, data);
		}
	}
	#endregion

	#region Get Map Data
	/// <summary>
	/// Direct dictionary lookup; logs and returns null when the chapter and level pair is not
	/// loaded.
	/// </summary>
	public MapData getMapData(int _chapter, int _level)
	{
		MapKey mapKey = new MapKey(_chapter, _level);

		if(!this.mapDataTable.ContainsKey(mapKey))
		{
			CGLog.Normal("Cannot find map data in chapter " + _chapter + " and level " + _level);
			return null;
		}

		return this.mapDataTable[mapKey];
	}

	/// <summary>
	/// Linear search over all maps by running index; returns null if none matches.
	/// </summary>
	public MapData getMapData(int _index)
	{
		foreach(MapData mapData in this.mapDataTable.Values)
		{
			if(mapData.getIndex() == _index)
			{
				return mapData;
			}
		}

		return null;
	}

	/// <summary>
	/// Turns a chapter and level into a running index, then looks for the map at the next index. A
	/// missing start key logs a warning and returns null.
	/// </summary>
	public MapData getNextMapData(int _chapter, int _level)
	{
		MapKey mapKey = new MapKey(_chapter, _level);

		if(!this.mapDataTable.ContainsKey(mapKey))
		{
			CGLog.Warning("Input Correct Chapter " + _chapter + "-" + _level);
			return null;
		}

		MapData curMapData = this.mapDataTable[mapKey];

		return this.getNextMapData(curMapData.getIndex());
	}
	/// <summary>
	/// The next map is the one whose running index is _index + 1, meaning the next node in the
	/// table file. Example: index 9 returns the tenth-loaded map's successor, index 10, or null
	/// after the last map.
	/// </summary>
	public MapData getNextMapData(int _index)
	{
		foreach(MapData mapData in this.mapDataTable.Values)
		{
			if(mapData.getIndex() == _index + 1)
			{
				return mapData;
			}
		}

		CGLog.Normal("Cannot find mapdata by index " + _index);
		return null;
	}

	/// <summary>
	/// Returns a new list in the dictionary's enumeration order, which is not guaranteed to follow
	/// the running index.
	/// </summary>
	public List<MapData> getAllMapData()
	{
		return this.mapDataTable.Values.ToList();
	}

	/// <summary>
	/// Reads the list directly, so an index outside 0 to Count - 1 throws instead of returning
	/// null.
	/// </summary>
	public TreasureProbData getProbData(int _index)
	{
		return this.treasureProbDataList[_index];
	}

	public int mapDataCount()
	{
		return this.mapCount;
	}

	#endregion

	#region Get Item Data
	/// <summary>
	/// Picks the dictionary from the item type's numeric range, so types outside both ranges return
	/// null without a lookup.
	/// </summary>
	public ItemMetaData getItemData(EItemType _item)
	{
		Dictionary<EItemType, ItemMetaData> targetDic = this.getTargetDic(_item);

		if(targetDic == null)
		{
			return null;
		}

		if(!targetDic.ContainsKey(_item))
		{
			return null;
		}

		return targetDic[_item];
	}

	public BossData getBossData(int _index)
	{
		if(!this.bossDataDic.ContainsKey(_index))
		{
			return null;
		}
		return this.bossDataDic[_index];
	}

	public GravityData getGravityData(int _index)
	{
		if(!this.gravityDataDic.ContainsKey(_index))
		{
			return null;
		}
		return this.gravityDataDic[_index];
	}

	public MarbleData getMarbleData(int _index)
	{
		if(!this.marbleDataDic.ContainsKey(_index))
		{
			return null;
		}
		return this.marbleDataDic[_index];
	}

	public OnMapRewardData getOnMapRewardData(int _index)
	{
		if(!this.onMapRewardDic.ContainsKey(_index))
		{
			return null;
		}

		return this.onMapRewardDic[_index];
	}

	/// <summary>
	/// Collects every reward whose mapID matches; returns an empty list, not null, when none match.
	/// </summary>
	public List<OnMapRewardData> getOnMapRewardDatasWithMapID(int _mapID)
	{
		List<OnMapRewardData> data = new List<OnMapRewardData>();

		foreach(OnMapRewardData rewardData in this.onMapRewardDic.Values)
		{
			if(rewardData.mapID == _mapID)
			{
				data.Add(rewardData);
			}
		}

		return data;
	}

	public ExpData getExpData(int _level)
	{
		if(!this.expTableDic.ContainsKey(_level))
		{
			return null;
		}

		return this.expTableDic[_level];
	}

	public List<ItemGemData> allGemData
	{
		get
		{
			return this.itemCurrencyDic.Values.ToList();
		}
	}

	public ItemGemData getGemData(int _index)
	{
		if(!this.itemCurrencyDic.ContainsKey(_index))
		{
			return null;
		}
		return this.itemCurrencyDic[_index];
	}

	/// <summary>
	/// Filters other items by type into a new list; an empty list means no match.
	/// </summary>
	public List<ItemEtcData> getAllEtcItemDatas(EEtcItemType _etcType)
	{
		List<ItemEtcData> list2Ret = new List<ItemEtcData>();
		foreach(ItemEtcData data in this.itemETCDic.Values)
		{
			if(data.etcItemType == _etcType)
				list2Ret.Add(data);
		}
		return list2Ret;
	}

	public EtcGameData gettingEtcGameData
	{
		get { return this.etcData; }
	}

	/// <summary>
	/// Static shortcut for Instance.gettingEtcGameData; returns the shared object that
	/// loadEtcGameData fills in place.
	/// </summary>
	public static EtcGameData EtcGameData
	{
		get { return Instance.gettingEtcGameData; }
	}

	public TicketData getTicketData(int _mapID)
	{
		if(!this.ticketDataDic.ContainsKey(_mapID))
		{
			return null;
		}
		return this.ticketDataDic[_mapID];
	}

	public StageEventData getStageEventData(int _mapID)
	{
		if(!this.stageEventDataDic.ContainsKey(_mapID))
		{
			return null;
		}
		return this.stageEventDataDic[_mapID];
	}

	public List<TicketData> getAllTicketDatas()
	{
		return this.ticketDataDic.Values.ToList();
	}

	public AchievementData getAchievementData(int _index)
	{
		if(!this.achievementDataDic.ContainsKey(_index))
		{
			return null;
		}
		return this.achievementDataDic[_index];
	}

	/// <summary>
	/// Linear filter by achievement type; the result is a fresh list in dictionary order.
	/// </summary>
	public List<AchievementData> getAchievementDataList(EAchievementType _type)
	{
		List<AchievementData> list = new List<AchievementData>();
		
		foreach(AchievementData data in this.achievementDataDic.Values)
		{
			if(data.type == _type)
			{
				list.Add(data);
			}
		}
		return list;
	}

	public int getAchievementExCount()
	{
		if(this.achievementDataDic == null)
		{
			return 0;
		}
		return this.achievementExDataDic.Count;
	}

	public AchievementExData getAchievementExData(int _index)
	{
		if(!this.achievementExDataDic.ContainsKey(_index))
		{
			return null;
		}
		return this.achievementExDataDic[_index];
	}

	/// <summary>
	/// Finds the first entry in the category whose step matches, or null.
	/// </summary>
	public AchievementExData getAchievementExData(string _category, int _step)
	{
		List<AchievementExData> exList = this.getAchievementExDataList(_category);
		foreach(AchievementExData exData in exList)
		{
			if(exData.step == _step)
			{
				return exData;
			}
		}
		return null;
	}

	public List<AchievementExData> getAchievementExDataList(string _category)
	{
		List<AchievementExData> list = new List<AchievementExData>();
		
		foreach(AchievementExData data in this.achievementExDataDic.Values)
		{
			if(data.category == _category)
			{
				list.Add(data);
			}
		}
		return list;
	}

	/// <summary>
	/// Builds the distinct categories in the order they are first met while enumerating the
	/// dictionary.
	/// </summary>
	public List<string> getAchievementExCategoryList()
	{
		List<string> list = new List<string>();
		
		foreach(AchievementExData data in this.achievementExDataDic.Values)
		{
			if(!list.Contains(data.category))
			{
				list.Add(data.category);
			}
		}
		return list;
	}

	public DailyBonusData getDailyBonusData(int _index)
	{
		if(!this.dailyBonusDic.ContainsKey(_index))
		{
			return null;
		}
		return this.dailyBonusDic[_index];
	}

	/// <summary>
	/// Collects one phase's entries and sorts them by ascending index, nulls first.
	/// loadAllDailyBonusData also calls it during loading to enforce the seven-per-phase cap.
	/// </summary>
	public List<DailyBonusData> getAllDailyBonusData(int _phase)
	{
		List<DailyBonusData> retList = new List<DailyBonusData>();

		foreach(KeyValuePair<int, DailyBonusData> pair in this.dailyBonusDic)
		{
			if(pair.Value.phase == _phase)
			{
				retList.Add(pair.Value);
			}
		}
		retList.Sort((DailyBonusData _left, DailyBonusData _right) => 
		{
			if(_left == null && _right == null)
			{
				return 0;
			}
			else if(_left == null)
			{
				return -1;
			}
			else if(_right == null)
			{
				return 1;
			}
			else if(_left.index > _right.index)
			{
				return 1;
			}
			else if(_left.index < _right.index)
			{
				return -1;
			}

			return 0;
		});

		return retList;
	}

	public List<TutorialData> getTutorialDataList(int _mapID)
	{
		if(!this.isTutorialExist(_mapID))
		{
			return null;
		}

		return this.tutorialDataListDic[_mapID];
	}

	public bool isTutorialExist(int _mapID)
	{
		return this.tutorialDataListDic.ContainsKey(_mapID);
	}

	/// <summary>
	/// Calls translate on every tutorial step, ticket and stage event; it works only on tables
	/// already loaded, so call it after loading.
	/// </summary>
	public void translateAllData()
	{
		foreach(List<TutorialData> tutorialList in this.tutorialDataListDic.Values)
		{
			foreach(TutorialData data in tutorialList)
			{
				data.translate();
			}
		}


		foreach(TicketData data in this.ticketDataDic.Values)
		{
			data.translate();
		}

		foreach(StageEventData data in this.stageEventDataDic.Values)
		{
			data.translate();
		}
	}

	#endregion

	#region Get WickedStage Map Data
	/// <summary>
	/// Same lookups as the normal map getters, but read only from the wicked-stage table.
	/// </summary>
	public MapData getWickedStageMapData(int _chapter, int _level)
	{
		MapKey mapKey = new MapKey(_chapter, _level);
		
		if(!this.wickedStageMapDataTable.ContainsKey(mapKey))
		{
			CGLog.Normal("Cannot find wicked stage map data in chapter " + _chapter + " and level " + _level);
			return null;
		}
		
		return this.wickedStageMapDataTable[mapKey];
	}
	
	public MapData getWickedStageMapData(int _index)
	{
		foreach(MapData mapData in this.wickedStageMapDataTable.Values)
		{
			if(mapData.getIndex() == _index)
			{
				return mapData;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Resolves the running index in the wicked table and then asks for index + 1 there; null if
	/// the start key is missing.
	/// </summary>
	public MapData getWickedStageNextMapData(int _chapter, int _level)
	{
		MapKey mapKey = new MapKey(_chapter, _level);
		
		if(!this.wickedStageMapDataTable.ContainsKey(mapKey))
		{
			CGLog.Warning("Input Correct Chapter " + _chapter + "-" + _level);
			return null;
		}
		
		MapData curMapData = this.wickedStageMapDataTable[mapKey];
		
		return this.getNextWickedStageMapData(curMapData.getIndex());
	}
	/// <summary>
	/// Next means running index + 1 within wicked stages only; after the last wicked map it logs
	/// and returns null.
	/// </summary>
	public MapData getNextWickedStageMapData(int _index)
	{
		foreach(MapData mapData in this.wickedStageMapDataTable.Values)
		{
			if(mapData.getIndex() == _index + 1)
			{
				return mapData;
			}
		}
		
		CGLog.Normal("Cannot find mapdata by index " + _index);
		return null;
	}
	
	public List<MapData> getAllWickedStageMapData()
	{
		return this.wickedStageMapDataTable.Values.ToList();
	}
	#endregion

	/// <summary>
	/// Direct lookup by the index from the time-bomb table; null for unknown indexes.
	/// </summary>
	public TimeBombData getTimeBombData(int _index)
	{
		if(!this.timeBombDataDic.ContainsKey(_index))
		{
			return null;
		}
		return this.timeBombDataDic[_index];
	}
}
