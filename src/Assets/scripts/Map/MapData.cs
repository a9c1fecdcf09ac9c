/*
 * Holds one stage's settings, parsed once from an XML node in the constructor and read afterwards
 * through getters. The constructor reads each field with the Utility XML helpers and reorders the
 * tile list so that it starts from the bottom line. It also parses the coordinate lists for
 * portals, dwarves, baskets, mirrors, shadows, swamps and missions, along with the item lists. The
 * stage type starts as Normal and changes only through setStageType. isUnlocked reads progress
 * from GameDataManager and, for normal stages, from UserDataManager and ProcessSaveManager.
 */
using System.Collections.Generic;
using System.Xml;

// mapdata-table / wickedstage-table 의 한 Row
public class MapData
{
	private int mIndex;
	private int mChapter;
	private int mLevel;
	private EStageType mStageType = EStageType.Normal;
	
	private int mRow;
	private int mCol;
	private List<ETileType> mTileDataList;
	private int mColorCount;
	
	private int mMoveCountLimit;
	private float mTimeLimit;
	private int[] mScoreLimit = new int[3];
	private int mHeart;
	private int mUnlockIndex;
	
	private int mBossID;
	private EGameSuccessType mFirstSuccessType;
	private List<ETileType> mBombList;
	private List<int> mMarbleIndexList;
	private int mGravityDataIndex;
	private int mTreasureID;
	private int mTimeBombID;
	private bool mIsBlind;
	private bool mIsDropBlock;
	
	private List<StCoordData> mPortalList;
	private List<StCoordData> mDwarfList;
	private List<StCoordData> mBasketList;
	private List<StCoordData> mMirrorList;
	private List<StCoordData> mShadowList;
	private List<StCoordData> mSwampList;
	private int mRandomMirrorCount;
	private Dictionary<ETileColor, StMissionInfo> mMissionInfoDic = new Dictionary<ETileColor, StMissionInfo>();
	
	private List<EItemType> mItemBeforeGameList;
	private List<EItemType> mItemInGameList;
	
	public MapData(XmlNode _n, int _index)
	{
		mIndex = _index;
		mChapter = Utility.XmlParseInt(_n, "chapter");
		mLevel = Utility.XmlParseInt(_n, "level");
		
		mRow = Utility.XmlParseInt(_n, "row");
		mCol = Utility.XmlParseInt(_n, "col");
		mColorCount = Utility.XmlParseInt(_n, "color_count");
		
		// 위쪽 줄부터 적혀 있으므로 아래쪽 줄부터의 index (col * row + row) 로 바꾼다.
		List<int> tiles = intListFromString(Utility.XmlParseString(_n, "tile"));
		mTileDataList = new List<ETileType>();
		// x walks along a line of mRow cells, and y counts lines from the bottom. With mRow 3 and
		// mCol 2, outputs 0 to 2 come from source indices 3 to 5 and outputs 3 to 5 from 0 to 2.
		// Cells missing from a short source list become Normal.
		for(int i = 0 ; i < mRow * mCol ; i++) {
			int x = i % mRow;
			int y = mCol - 1 - i / mRow;
			int src = y * mRow + x;
			mTileDataList.Add(src < tiles.Count ? (ETileType)tiles[src] : ETileType.Normal);
		}
		
		mMoveCountLimit = Utility.XmlParseInt(_n, "move");
		mTimeLimit = Utility.XmlParseFloat(_n, "time");
		// score1 to score3 fill slots 0 to 2.
		for(int i = 0 ; i < 3 ; i++) {
			mScoreLimit[i] = Utility.XmlParseInt(_n, "score" + (i + 1));
		}
		// Heart defaults to 1 when the key is absent, and boss defaults to -1.
		mHeart = Utility.XmlHasKey(_n, "heart") ? Utility.XmlParseInt(_n, "heart") : 1;
		mUnlockIndex = Utility.XmlParseInt(_n, "unlock");
		
		mBossID = Utility.XmlHasKey(_n, "boss") ? Utility.XmlParseInt(_n, "boss") : -1;
		mFirstSuccessType = (EGameSuccessType)Utility.XmlParseInt(_n, "goal");
		mBombList = Utility.EnumListFromString<ETileType>(Utility.XmlParseString(_n, "bomb"));
		mMarbleIndexList = intListFromString(Utility.XmlParseString(_n, "marble"));
		mGravityDataIndex = Utility.XmlParseInt(_n, "gravity");
		mTreasureID = Utility.XmlParseInt(_n, "treasure");
		mTimeBombID = Utility.XmlParseInt(_n, "timebomb");
		mIsBlind = Utility.XmlParseBool(_n, "blind");
		mIsDropBlock = Utility.XmlParseBool(_n, "drop_block");
		
		mPortalList = Utility.CoordDataListFromString(Utility.XmlParseString(_n, "portal"));
		mDwarfList = Utility.CoordDataListFromString(Utility.XmlParseString(_n, "dwarf"));
		mBasketList = Utility.CoordDataListFromString(Utility.XmlParseString(_n, "basket"));
		mMirrorList = Utility.CoordDataListFromString(Utility.XmlParseString(_n, "mirror"));
		mShadowList = Utility.CoordDataListFromString(Utility.XmlParseString(_n, "shadow"));
		mSwampList = Utility.CoordDataListFromString(Utility.XmlParseString(_n, "swamp"));
		mRandomMirrorCount = Utility.XmlParseInt(_n, "random_mirror");
		
		// "색,개수[,hidden];..."
		foreach(StCoordData cd in Utility.CoordDataListFromString(Utility.XmlParseString(_n, "mission"))) {
			// Coordinate row holds the colour, col the count and id the hidden value. A repeated
			// colour overwrites the earlier entry.
			StMissionInfo info = new StMissionInfo();
			info.count = cd.col;
			info.hidden = cd.id;
			mMissionInfoDic[(ETileColor)cd.row] = info;
		}
		
		mItemBeforeGameList = Utility.EnumListFromString<EItemType>(Utility.XmlParseString(_n, "item_before"));
		mItemInGameList = Utility.EnumListFromString<EItemType>(Utility.XmlParseString(_n, "item_ingame"));
	}
	
	/// <summary>
	/// Splits on commas and skips any piece that int.TryParse rejects, so "1,,x,3" gives [1, 3].
	/// </summary>
	private static List<int> intListFromString(string _s) {
		List<int> list = new List<int>();
		foreach(string s in _s.Split(',')) {
			int v;
			if(int.TryParse(s, out v)) list.Add(v);
		}
		return list;
	}
	
	public int getIndex() { return mIndex; }
	public int getChapter() { return mChapter; }
	public int getLevel() { return mLevel; }
	public EStageType getStageType() { return mStageType; }
	public void setStageType(EStageType _type) { mStageType = _type; }
	
	public int getRow() { return mRow; }
	public int getCol() { return mCol; }
	public List<ETileType> getTileDataList() { return mTileDataList; }
	public int getColorCount() { return mColorCount; }
	
	public int getMoveCountLimit() { return mMoveCountLimit; }
	public float getTimeLimit() { return mTimeLimit; }
	public int getHeart() { return mHeart; }
	public bool getIsBlind() { return mIsBlind; }
	public bool getIsDropBlock() { return mIsDropBlock; }
	
	// 별 1..3 개에 필요한 점수
	public int getScoreLimit(int _star = 1) {
		// Out-of-range stars are clamped, so 0 reads the 1-star limit and 5 reads the 3-star
		// limit.
		if(_star < 1) _star = 1;
		if(_star > 3) _star = 3;
		return mScoreLimit[_star - 1];
	}
	
	/// <summary>
	/// Each threshold is checked on its own. With limits 100, 200 and 300, a score of 250 gives 2.
	/// </summary>
	public int starCount(int _score) {
		int count = 0;
		for(int i = 0 ; i < 3 ; i++) {
			if(_score >= mScoreLimit[i]) count++;
		}
		return count;
	}
	
	public bool isUnlocked {
		get {
			// Wicked stages compare only their unlock index with the furthest reached index.
			// Normal stages must be reached, and also need either the test version or no locked
			// ticket remaining.
			if(mStageType == EStageType.WickedStage) {
				return GameDataManager.Instance.maxReachedIndex >= mUnlockIndex;
			}
			return mIndex <= GameDataManager.Instance.maxReachedIndex && (UserDataManager.Instance.isTestVersion || !ProcessSaveManager.sharedManager.isLockedTicketRemained(mIndex));
		}
	}
	
	public int bossID { get { return mBossID; } }
	public EGameSuccessType firstSuccessType { get { return mFirstSuccessType; } }
	/// <summary>
	/// Checks against the list parsed from "bomb".
	/// </summary>
	public bool isBombAppear(ETileType _type) { return mBombList.Contains(_type); }
	public List<int> allMarbleIndex { get { return mMarbleIndexList; } }
	public int gravityDataindex { get { return mGravityDataIndex; } }
	public int treasureID { get { return mTreasureID; } }
	public int timeBombID { get { return mTimeBombID; } }
	
	/// <summary>
	/// A stage counts as a portal stage when it has at least one portal coordinate.
	/// </summary>
	public bool isPortalStage { get { return mPortalList.Count > 0; } }
	public List<StCoordData> getAllPortalData() { return mPortalList; }
	public List<StCoordData> dwarfPositionList { get { return mDwarfList; } }
	public List<StCoordData> allBasketPosition { get { return mBasketList; } }
	public List<StCoordData> mirrorPositionList { get { return mMirrorList; } }
	public int randomMirrorCount { get { return mRandomMirrorCount; } }
	public List<StCoordData> shadowCoordDataList { get { return mShadowList; } }
	public List<StCoordData> getSwampPosDataList() { return mSwampList; }
	// 색깔별 수집 미션 (GameMissionChecker.setNormalMission)
	public Dictionary<ETileColor, StMissionInfo> missionInfoDic { get { return mMissionInfoDic; } }
	
	public List<EItemType> itemBeforeGameList { get { return mItemBeforeGameList; } }
	public List<EItemType> itemInGameList { get { return mItemInGameList; } }
}
