/*
 * Tracks time bomb tiles for maps that use them. Awake reads the map's max count, frequency and
 * countdown, and enables the feature only for a positive id with data found. add registers tiles
 * by TimeBombID, attack scores a hit and unregisters the tile, and addCount counts every bomb down
 * by one. existCountdownEndedTimeBomb then tells whether any bomb reached zero. Most listener
 * methods are empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeBombManager : MonoBehaviour, IGameManager {

	public GameObject tileBoard;
	
	private TimeBombData targetTimeBombData;

	private int mTimeBombIndex;
	
	/// <summary>
	/// Stays 10 when no time bomb data is loaded.
	/// </summary>
	private int mTimeBombCountdown = 10;
	
	// For added time bomb
	private bool mIsTimeBombActionActivated;
	private int mMaxTimeBombCount;
	private int mTimeBombFrequency;
	
	private bool mExistCountdownEndedTimeBomb;
	
	public int timeBombIndex{
		// This is a pre-increment, so every read returns a new id: 1, then 2, and so on. Any read,
		// even for logging, uses up an id.
		get{return ++mTimeBombIndex;}
	}
	
	public bool isTimeBombActionActivated{
		get{return mIsTimeBombActionActivated;}
	}
	
	public int maxTimeBombCount{
		get{return mMaxTimeBombCount;}
	}
	
	public int timeBombFrequency{
		get{return mTimeBombFrequency;}
	}
	
	public int timeBombCountdown{
		get{return mTimeBombCountdown;}
	}
	
	public bool existCountdownEndedTimeBomb{
		get{return mExistCountdownEndedTimeBomb;}
		set{mExistCountdownEndedTimeBomb = value;}
	}
	
	/// <summary>
	/// Keyed by each tile's TimeBombID. Start creates it, so add, attack and GetTimeBombCount give
	/// false or 0 before Start runs.
	/// </summary>
	private Dictionary<int, Tile> tileBombDic;

	void Awake () {
		int _timeBombID = GameManager.mapData.timeBombID;
		if(_timeBombID <= 0){
			mIsTimeBombActionActivated = false;
			return;
		}
		
		targetTimeBombData = GameDataManager.Instance.getTimeBombData(_timeBombID);
		if(targetTimeBombData == null){
			mIsTimeBombActionActivated = false;
		}else{
			mMaxTimeBombCount = targetTimeBombData.maxCount;
			mTimeBombFrequency = targetTimeBombData.frequency;
			mTimeBombCountdown = targetTimeBombData.countdown;
			mIsTimeBombActionActivated = true;
		}
	}
	
	void Start(){
		tileBombDic = new Dictionary<int, Tile>();
		GameManager.Instance.addGameManagerListener(this);
	}

	public bool add(Tile _t){
		if(tileBombDic == null){
			return false;
		}
		
		int tbID = _t.TimeBombID;
		// Id 0 means the tile has no bomb. A duplicate id returns true and keeps the tile stored
		// first.
		if(tbID == 0 || _t.getTileType() != ETileType.TimeBomb){
			return false;
		}
		if(tileBombDic.ContainsKey(tbID)){
			return true;
		}
		tileBombDic.Add(_t.TimeBombID, _t);
		return true;
	}
	
	public bool attack(Tile _t, int _count){
		if(tileBombDic == null){
			return false;
		}
		
		int tbID = _t.TimeBombID;
		if(tbID == 0){
			return false;
		}
		if(!tileBombDic.ContainsKey(tbID)){
			return false;
		}
		// The stored tile is only checked for null. The score is pushed for _t, and _count is not
		// read.
		Tile eTile = tileBombDic[tbID];
		if(eTile == null){
			return false;
		}

		TileManager tileMgr = TileManager.Instance;
		if(tileMgr != null){
			// A time bomb hit is scored with the HitDwarf score type.
			int score = GameDataManager.scoreManager.score(EScoreAddType.HitDwarf);
			tileMgr.pushScore(_t, score);
		}
		
		tileBombDic.Remove(tbID);
		return true;
	}
	
	public int GetTimeBombCount()
	{
		if(tileBombDic == null){
			return 0;
		}
		return tileBombDic.Count;
	}
	
	public void gameEnd () {
		if(tileBombDic != null){
			tileBombDic.Clear();
		}
	}
	
	public bool findCountdownEndedTimeBomb(){
		// Needs Start to have run. Returns true at the first bomb whose countdown is 0 or below.
		foreach(KeyValuePair<int, Tile> dic in tileBombDic){
			if(dic.Value.TimeBombCountdown <= 0){
				return true;
			}
		}
		return false;
	}
	
	public void addCount(int _addedCount, int _currentCount){
		// The flag is cleared on every call, even when nothing is counted down.
		mExistCountdownEndedTimeBomb = false;
		if(_addedCount == 0){
			return;
		}
		// Each call subtracts exactly 1 whatever _addedCount is. For example, countdown 3 after
		// three nonzero calls reaches 0 and the flag turns true.
		foreach(KeyValuePair<int, Tile> dic in tileBombDic){
			dic.Value.TimeBombCountdown--;
		}

		mExistCountdownEndedTimeBomb = findCountdownEndedTimeBomb();
	}
	
	public void timeTicked(int _second){
	
	}
	public void phaseCountAdded(int _addedPhaseCount, int _currentPhaseCount, ETileType _explosiveType){
	
	}
	public void addScore(int _addedScore, int _currentScore){
	
	}
	
	public void treasureCountChanged(int _treasureCount){}
	public void bombShootCountChanged(int _delta, int _bombCount){}
	public void alienCountChanged(int _delta, int _alienCount){}
	public void blockCountChanged(int _delta, int _blockCount){}
	public void blockThrown(int _delta, int _thrownBlockCount){}
	public void stockMoneyChanged(int _delta, int _stockMoney){}
	public void marbleCountChanged(int _delta, int _marbleCount, int _marbleID){}
	public void goalSucceeded(EGameSuccessType _successType){}
	public void endGame(int _finalScore, int _finalMoveCount, bool _isSuccess){}
	public void tileMoveEnded(){}
	public void itemAction(EItemType _type, EItemStatus _status){}
	public void dwarfCountChanged(int _delta, int _dwarfCount, int _reqDwarfCount){}
	public void missionCountChanged(int _curTotalMissionCount, int _maxTotalMissionCount, GameMissionChecker _checker){}
	public void mirrorCountChanged(int _currentMirrorCount, int _maxMirrorCount){}
	public void eachTileMoveEnded(bool isSwitch){}
}
