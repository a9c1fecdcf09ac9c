/*
 * Keeps the player's saved profile in memory and writes each change to storage through Utility
 * save and load calls, each under a fixed key name. The profile covers hearts that recharge over
 * time, money, item counts, best scores, claimed map rewards, level and experience, free-item
 * timers, daily bonus progress and some caches. The single instance loads everything in its
 * constructor and runs a one-time key migration first. Setters save at once, and for hearts,
 * money, level and experience they also notify every registered IUserDataManager receiver. Heart
 * recharge counts seconds from a fixed base instant, both from updateLoop ticks and from time that
 * passed while the app was closed or in background.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using GameResource;

public class UserDataManager
{
	#region SINGLETON_PATTERN
	static UserDataManager __instance = null;
	/// <summary>
	/// The first access builds the instance and so runs the whole constructor, including migration
	/// and every load.
	/// </summary>
	public static UserDataManager Instance
	{
		get
		{
			if(__instance == null)
			{
				__instance = new UserDataManager();
				if(__instance == null)
				{
					CGLog.Normal("GameManager make FAIL.");
				}
			}
			return __instance;
		}
	}
	#endregion
	
	#region MIGRATION_PROCESS
	string migrationFlagFileName = "migrationflagfile";
	
	/// <summary>
	/// Copies the item dictionary and money value from their old keys to the current keys, then
	/// deletes the old keys. It writes the flag key last so the constructor skips this on later
	/// runs. The flag is written even when neither old key exists.
	/// </summary>
	protected void processMigration()
	{
		string oldItemFilename = "*(^&%@$#$4672i56t^&em#$d@%#^$$%*^&";
		string oldMoneyFileName = "$@%^*&(%#TGFDFDJGJDGJDGJDJJDD";
		
		// Migrate Item Data.
		if(Utility.isValueStored(oldItemFilename))
		{
			Dictionary<EItemType, int> tempDic = Utility.loadDictionary<EItemType, int>(oldItemFilename);
			Utility.saveDictionary (itemFileName, tempDic);
			Utility.resetSavedData(oldItemFilename);
		}
		
		// Migrate Money Data.
		if(Utility.isValueStored(oldMoneyFileName))
		{
			int money = Utility.loadValue<int>(oldMoneyFileName);
			Utility.saveValue<int>(moneyFileName, money);
			Utility.resetSavedData(oldMoneyFileName);
		}
		
		Utility.saveValue<int>(migrationFlagFileName, 1);
	}
	#endregion
	
	/// <summary>
	/// Receives heart, money, level and experience changes; addMessageReceiver logs and ignores a
	/// listener that is already in the list.
	/// </summary>
	protected List<IUserDataManager>	messageReceiverList		= new List<IUserDataManager> ();

	public bool isTestVersion = false;

	#region CONSTRUCTOR
	/// <summary>
	/// Every key field and beginDateTime is set before migration and loading, because both read
	/// them. loadLevel runs first so currentExpData exists before loadTimeNHeart reads maxHeart.
	/// The receiver list is still empty here, so setter notifications fired during loading reach
	/// nobody.
	/// </summary>
	public UserDataManager ()
	{
		
		#region HEART_PREFERENCES
		heartFileName= "$%^&)(@(#%^ysdgfgsdfgasfg";
		secondsFileName = "afB()E%(^TYdfh3a547tuyjSFHGHADf";
		backgroundTimeFileName = "8y9tgbfdvSFFGAZZZ";
		#endregion
		
		#region ITEM_PREFERENCES
		itemFileName = "dkdlxpavkdlfdlfma";
		#endregion
		
		#region LEVEL_PREFENCES
		levelFileName = "%$@&^#%UYRzzghddJGDHFS!!!";
		expFileName = "%$^#&IETRG(BGfdsIdfsgfgSDGDSGH";
		#endregion
		
		#region MONEY_PREFENCES
		moneyFileName = "ehssoatpsksmvkdlfdlfma";
		#endregion
		
		#region REWARD_MAP_PREFENCES
		mapRewardFileName = "JJJCCCJJJCJCJJJDDGSjhihjh9rt999hgkkff";
		#endregion
		
		#region SCORE_DIC_PREFENCES
		scoreDicFileName = "fgnjfgsnmbnhkjfghjjbjjvjvjvj";
		#endregion
		
		#region ITEM_TIMER_DIC
		itemTimerFileName = "iADFHGtDAGHFDFHeDGFNBVmDGHERGtDGGiFJGJmGFIeETYHBr";
		#endregion
		
		#region DAILY_BONUS_DAY_ID
		dailyBonusDayName = "afbvadsgdhjjjjjjDaiFFGlyBdgionUS!!q";
		#endregion
		
		#region DAILY_BONUS_PHASE_ID
		dailyBonusPhaseName = "GNBISDVBFVFBFGBJSJJJJJJJJJAAAAAq";
		#endregion
		
		#region DAILY_BONUS_COUNT_ID
		dailyBonusCountName = "FFFFFVIINGKFKFKVBIsfgBBq";
		#endregion

		#region UID_PREFERENCES
		uidFileName = "dnltkdghks@1dnlgustjdnltldkstkfkdgudy";
		#endregion
		
		#region FACEBOOK_FRIENDS_CACHE
		fbFriendsCacheName = "kfjl;asjweopiqurpoiweufcsdjaklnvclkas";
		#endregion
		
		#region EVENT_POPUP_CONFIRM
		confirmEventPopupFileName = "324erjfsjsdhflsdfsdfsdfsdfsd23fdsssfsoiuoi";
		#endregion
		
		#region LOCAL_PUSH_HISTORY_FILE
		heartLocalPushIdsFileName = "heartlocalpushidhistoryfile";
		retentionLocalPushFlagFileName = "retentionlocalpushflagfile";
		#endregion
		
		// Base instant for every stored heart time and item timer; all elapsed times are measured
		// from it, so changing it would shift each saved value.
		beginDateTime = new DateTime (2013, 1, 1);
		
		mHeartChargeTime = GameDataManager.EtcGameData.staminaChargeTime;
		
		confirmEventPopup = new List<int>();
		dicStageRankHistory = new Dictionary<int, List<Buddy>>();
		
		// Migration must come before loadSavedItemData and loadMoney so that they read the
		// migrated values.
		if(!Utility.isValueStored(migrationFlagFileName))
		{
			processMigration();
		}
		
		loadLevel();
		loadTimeNHeart();
		loadSavedItemData();
		loadMoney();
		loadScoreDic();
		loadHaveMapRewardDic();
		loadItemTimerDic();
		loadDailyBonusTime();
		loadConfirmEventPopupCache();
	}
	#endregion
	
	public void addMessageReceiver(IUserDataManager _listener)
	{
		if(messageReceiverList.Contains(_listener))
		{
			CGLog.Normal(_listener.ToString() + " already contained / " + messageReceiverList.Count);
		}
		else
		{
			messageReceiverList.Add(_listener);
		}
	}
	
	public void removeMessageReceiver(IUserDataManager _listener)
	{
		if(!messageReceiverList.Contains(_listener))
		{
			CGLog.Normal(_listener.ToString() + " cannot be contained / " + messageReceiverList.Count);
		}
		else
		{
			messageReceiverList.Remove(_listener);
		}
	}
	
	public void resetMessageReceiver()
	{
		messageReceiverList.Clear();
	}
	
	
	/// <summary>
	/// The setter saves the heart first and the key is then deleted. With both keys gone, the next
	/// loadTimeNHeart treats the profile as new: it starts at maxHeart and counts no elapsed time.
	/// </summary>
	public void resetHeartData()
	{
		currentHeart = maxHeart;
		mSeconds = 0;
		Utility.resetSavedData(heartFileName);
		Utility.resetSavedData(secondsFileName);
	}
	
	#region HEART_LOGIC
	int 		mCurHeart;
	/// <summary>
	/// Holds the fraction of a second left over between updateLoop calls; only whole seconds move
	/// into mSeconds.
	/// </summary>
	float		timer			= 0f;
	string 		heartFileName;
	string		secondsFileName;
	string		backgroundTimeFileName;
	DateTime	beginDateTime;
	/// <summary>
	/// Seconds collected toward the next heart. A heart is added when this reaches
	/// mHeartChargeTime.
	/// </summary>
	float 		mSeconds;
	float		mHeartChargeTime;
	float		backgroundSavedTime;
	
	
	/// <summary>
	/// Restores hearts and adds those earned while the app was not running. Elapsed time is now
	/// minus the saved start of the current charge. Each full mHeartChargeTime adds one heart,
	/// capped at maxHeart, and the saved start moves forward by the charged time so the rest
	/// carries over. Example: 2 saved hearts, charge time 600 and 1500 seconds passed give 2 new
	/// hearts (4 in all), a saved time advanced by 1200, and mSeconds of 300.
	/// </summary>
	void loadTimeNHeart ()
	{
		int _currentHeart = -1;
		if (!Utility.isValueStored(heartFileName))
		{
			_currentHeart = maxHeart;
			refillHeart ();
		}
		else
		{
			_currentHeart = Utility.loadValue<int> (heartFileName);
		}
		
		timer = 0f;
		backgroundSavedTime = 0f;
		// Clears any background time, so loadSavedTimeOnForeground cannot add the same interval
		// again after this full reload.
		Utility.resetSavedData(backgroundTimeFileName);
		
		double _savedTime = Utility.loadValue<double> (secondsFileName);
		// A missing or zero saved time counts as now, so no hearts are charged.
		if (_savedTime <= 0)
		{
			_savedTime = secondsFromBeginning;
		}
		double _passedSeconds = secondsFromBeginning - _savedTime;
		int 	_chargedHeart 	= (int)(_passedSeconds / mHeartChargeTime);
		
		mCurHeart = _currentHeart + _chargedHeart;
		if (mCurHeart > maxHeart)
		{
			mCurHeart = maxHeart;
			saveHeart (mCurHeart);
		}
		if (_chargedHeart > 0)
		{
			double _reCalculate = _chargedHeart * mHeartChargeTime;
			double _reSaveableTime = _savedTime + _reCalculate;	// 아직 충전되지 않은 시간.
			saveTime (_reSaveableTime);
			saveHeart (mCurHeart);
		}
		
		float 	_savedSeconds = (float)_passedSeconds;
		if (_chargedHeart > 0)
		{
			_savedSeconds -= _chargedHeart * mHeartChargeTime;
		}
		mSeconds = _savedSeconds;
		
		CGLog.Normal("Saved : " + _currentHeart + " / Added : " + _chargedHeart + " / Seconds : " + mSeconds);
	}
	
	/// <summary>
	/// loadTimeNHeart writes mCurHeart directly and skips the setter, so receivers are told about
	/// the reloaded count here.
	/// </summary>
	public void reloadTimeNHeart()
	{
		loadTimeNHeart();
		foreach(IUserDataManager rec in messageReceiverList)
		{
			rec.heartChanged(mCurHeart);
		}
	}
	
	/// <summary>
	/// Pairs with loadSavedTimeOnForeground, which turns this stored instant into elapsed seconds.
	/// </summary>
	public void saveTimeForBackground()
	{
		Utility.saveValue<double>(backgroundTimeFileName, secondsFromBeginning);
	}
	
	/// <summary>
	/// Passes the whole time spent in background to updateLoop as one delta. It returns at once if
	/// no time was stored. The key is deleted before the update so the same interval is never
	/// counted twice.
	/// </summary>
	public void loadSavedTimeOnForeground()
	{
		if(!Utility.isValueStored(backgroundTimeFileName))
		{
			return;
		}
		
		double savedTime = Utility.loadValue<double> (backgroundTimeFileName);	// 백그라운드 가기 직전 초
		float plusTime = (float)(secondsFromBeginning - savedTime);
		Utility.resetSavedData (backgroundTimeFileName);
		
		updateLoop (plusTime);
	}
	
	/// <summary>
	/// Only acts below the maximum. The setter saves and notifies.
	/// </summary>
	public void refillHeart ()
	{
		if (currentHeart < maxHeart)
		{
			currentHeart = maxHeart;
			mSeconds = -1;
		}
	}
	bool saveTime (double _value)
	{
		return Utility.saveValue<double> (secondsFileName, _value);
	}
	
	bool saveHeart (int _heart)
	{
		return Utility.saveValue<int> (heartFileName, _heart);
	}

	public int currentHeart
	{
		get
		{
			return mCurHeart;
		}
		
		// Every assignment saves the value and notifies all receivers, including those made by
		// addHeart, useHeart and updateLoop.
		set
		{
			CGLog.Normal (mCurHeart + " -> " + value);
			mCurHeart = value;
			saveHeart (value);
			foreach(IUserDataManager rec in messageReceiverList) 
			{
				rec.heartChanged(mCurHeart);
			}
		}
	}
	
	public void addHeart(int _added)
	{
		CGLog.Normal ("ADD HEART");
		// Clamps at maxHeart: with 4 hearts, adding 3 against a maximum of 5 gives 5.
		if ((currentHeart + _added) <= maxHeart)
		{
			currentHeart = currentHeart + _added;	
		}
		else
		{
			currentHeart = maxHeart;
		}
	}
	
	/// <summary>
	/// Returns false and changes nothing when there are fewer hearts than asked for. At the maximum
	/// no charge is running, so the charge start is saved as now and mSeconds reset. That step must
	/// come before the decrement, because afterwards currentHeart no longer equals maxHeart.
	/// </summary>
	public bool useHeart (int _amount)
	{
		CGLog.Normal ("USE HEART");
		if (mCurHeart < _amount)
			return false;
		else
		{
			if (currentHeart == maxHeart)
			{
				saveTime (secondsFromBeginning);
				mSeconds = 0;
			}
			currentHeart = currentHeart - _amount;
		}
		return true;
	}
	

	/// <summary>
	/// Taken from the experience data of the current level; 5 when no such data is loaded.
	/// </summary>
	public int maxHeart
	{
		get
		{
			if(currentExpData == null)
			{
				return 5;
			}
			return currentExpData.stamina;
		}
	}
	
	

	public float seconds {
		get {
			return mSeconds;
		}
	}
	
	public float heartChargeTime {
		get {
			return mHeartChargeTime;
		}
	}
		
	/// <summary>
	/// Fractional UTC seconds since beginDateTime. This is the clock behind every stored heart
	/// time.
	/// </summary>
	double secondsFromBeginning
	{
		get
		{
			TimeSpan span = new TimeSpan (DateTime.UtcNow.Ticks - beginDateTime.Ticks);
			return span.TotalSeconds;
		}
	}
	
	/// <summary>
	/// Schedules one local notice for when the last missing heart refills. Example: maximum 5,
	/// current 3, charge time 600, mSeconds 200 give (2 - 1) × 600 + (600 - 200) + 5 = 1005
	/// seconds.
	/// </summary>
	public void scheduleHeartPushNotification()
	{
		int heartNeed = maxHeart - currentHeart;
		
		if( heartNeed > 0 )
		{
			// -99999 marks "no id". The id is kept only if the manager returned a different value,
			// so that CancelScheduleHeartPushNotification can cancel it later.
			int notificationId = -99999;
			
			long notificationTimeInSeconds = (heartNeed - 1) * (int)mHeartChargeTime + (int)(mHeartChargeTime - mSeconds) + 5;
			notificationId = SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Wicked Snow White", "Your lives are refilled! Save the dwarfs!", (int)notificationTimeInSeconds);
			
			if(notificationId != -99999)
			{
				List<int> pushIds = Utility.loadList<int>(heartLocalPushIdsFileName);
				pushIds.Add(notificationId);
				Utility.saveList<int>(heartLocalPushIdsFileName, pushIds);
			}
		}
	}
	
	/// <summary>
	/// Cancels every recorded heart notice id, then deletes the list so the ids are not cancelled
	/// again.
	/// </summary>
	public void CancelScheduleHeartPushNotification()
	{
		List<int> idList = Utility.loadList<int>(heartLocalPushIdsFileName);
		foreach(int id in idList)
		{
			SA_Singleton<AndroidNotificationManager>.instance.CancelLocalNotification(id, true);
		}
		Utility.resetSavedData(heartLocalPushIdsFileName);
	}
	#endregion
	
	#region MONEY_LOGIC
	string moneyFileName;
			
	int mMoney;
	/// <summary>
	/// A new profile gets 1000 through the setter, which also saves it.
	/// </summary>
	void loadMoney ()
	{
		if (!Utility.isValueStored(moneyFileName))
		{
			money = 1000;
		}
		else
		{
			mMoney = Utility.loadValue<int> (moneyFileName);
		}
	}
	
	public int money
	{
		get
		{
			return mMoney;
		}
		
		set
		{
			mMoney = value;
			
			// A balance of zero is logged as an event along with the furthest reached index,
			// before saving.
			if (mMoney == 0)
			{
				int lastIndex = GameDataManager.Instance.maxReachedIndex;
				EventLogManager.sharedManager.saveEvent(EEventType.Money0Error, lastIndex.ToString(), 1);
			}
			
			saveMoney ();
			foreach(IUserDataManager rec in messageReceiverList) 
			{
				rec.moneyChanged(mMoney);
			}
		}
	}
	
	/// <summary>
	/// Rejects any change that would make the balance negative, and leaves everything untouched.
	/// Example: 100 with -150 gives -50, so it returns false. Spending counts toward the coin-use
	/// achievement by its absolute amount.
	/// </summary>
	public bool addMoney (int _value)
	{
		int added = mMoney + _value;
		
		if (added < 0)
		{
			return false;
		}
		
		// Achievement build up 
		if(_value < 0)
		{
			AGAchievementManager.sharedManager.addValue(EAchievementType.UseCoin, (_value * -1));
		}
				
		money = added;
		return true;
	}
	
	bool saveMoney ()
	{
		return Utility.saveValue<int> (moneyFileName, mMoney);
	}
	
	public void resetMoney()
	{
		money = 0;
	}
	
	#region DEBUG
	/// <summary>
	/// Builds one log line of every item type and count, used after each item change.
	/// </summary>
	void descriptionItemCountDic (string _desc)
	{
		string desc = "DESCRIPTION(" + _desc + ") : ";
		foreach (EItemType type in itemCountDic.Keys)
		{
			int count = itemCountDic [type];
			desc += "KEY : " + type.ToString () + " / COUNT : " + count.ToString () + " | ";
		}
		
		CGLog.Normal (desc);
	}
	#endregion
	
	#endregion
	
	#region ITEM_LOGIC
	string itemFileName;
	Dictionary<EItemType, int> itemCountDic;
	
	public void resetAllItem ()
	{
		itemCountDic.Clear ();
		Utility.resetSavedData (itemFileName);
		
		descriptionItemCountDic ("reset");
	}

	void loadSavedItemData ()
	{
		itemCountDic = Utility.loadDictionary<EItemType, int> (itemFileName);
		
		descriptionItemCountDic ("load");
	}
	
	/// <summary>
	/// A free purchase costs 0, so only a paid one can fail, when the money is short. On success
	/// the item's productCount is added to any existing count, the dictionary is saved, and the
	/// purchase is logged to the analytics services.
	/// </summary>
	public bool buyItem (EItemType _type, bool _isFree)
	{
		bool success = true;
		ItemMetaData metaData = GameDataManager.Instance.getItemData(_type);
		int moneyCost = !_isFree ? metaData.price : 0;
		
		if (!addMoney (-moneyCost))
		{
			success = false;
		}
		else
		{
			if (itemCountDic.ContainsKey (_type))
			{
				int count = itemCountDic [_type];
				int addedCount = count + metaData.productCount;
				itemCountDic [_type] = addedCount;
			}
			else
			{
				itemCountDic.Add (_type, metaData.productCount);
			}
			Utility.saveDictionary<EItemType, int> (itemFileName, itemCountDic);

			descriptionItemCountDic ("after buy " + _type.ToString ());

			// Log.
			{
				int itemLogID = Utility.mapIDForLog(_type);
				
				// Event names are "Buy_" or "GetFree_" followed by the item type; a paid
				// IncreaseMoney purchase also sends its own event.
				string statEventName = _isFree ? "GetFree_" : "Buy_";
				statEventName += _type.ToString();
				if (!_isFree && _type == EItemType.IncreaseMoney)
				{
					FlurryLogManager.sharedManager.logBuyM4Event(itemLogID);
				}
				
				EventLogManager.sharedManager.saveEvent(statEventName, itemLogID.ToString(), metaData.productCount);
				statEventName = _isFree ? "FREE" : "BUY";
				FiveRocksUnity.FiveRocks.TrackEvent("ITEM", statEventName, _type.ToString(), itemLogID.ToString(), metaData.productCount);
			}
		}
		return success;
	}
	
	public int getItemCount (EItemType _type)
	{
		if (itemCountDic.ContainsKey (_type))
		{
			return itemCountDic [_type];
		}
		else
		{
			return 0;
		}
	}
	
	/// <summary>
	/// Returns -1 when the type is not held, otherwise the count left. A count that drops to 0
	/// removes the key, so the return value is then 0. Only a real use is logged and counted toward
	/// the item-use achievement.
	/// </summary>
	public int useItem (EItemType _type)
	{
		int returnVal = -1;
		descriptionItemCountDic ("before use " + _type.ToString ());

		if (itemCountDic.ContainsKey (_type))
		{
			int count = itemCountDic [_type] - 1;
			
			if (count <= 0)
			{
				itemCountDic.Remove (_type);
			}
			else
			{
				itemCountDic [_type] = count;
			}
			returnVal = count;

			Utility.saveDictionary (itemFileName, itemCountDic);

			descriptionItemCountDic ("after use " + _type.ToString ());

			// Log.
			int itemLogID = Utility.mapIDForLog(_type);
			string statEventName = "Use_" + _type.ToString();
			EventLogManager.sharedManager.saveEvent(statEventName, itemLogID.ToString(), 1);
			FlurryLogManager.sharedManager.logItemUseEvent(_type);
			FiveRocksUnity.FiveRocks.TrackEvent("ITEM", "USE", _type.ToString(), itemLogID.ToString(), 1);
			
			AGAchievementManager.sharedManager.addValue(EAchievementType.UseItem, 1);
		}
		return returnVal;
	}
	
	/// <summary>
	/// Adds one back, creating the entry when absent, and returns the new count.
	/// </summary>
	public int restoreItem (EItemType _type)
	{		
		int count = 1;
		if (!itemCountDic.ContainsKey(_type))
		{
			itemCountDic.Add (_type, count);
		}
		else
		{
			count = itemCountDic [_type] + 1;
			itemCountDic [_type] = count;
		}
		
		Utility.saveDictionary (itemFileName, itemCountDic);
		
		descriptionItemCountDic ("after restore " + _type.ToString ());

		return count;
	}
	#endregion
	
	#region SCORE_LOGIC
	string scoreDicFileName;
	Dictionary<int, int> maxScoreDic;
	
	void loadScoreDic ()
	{
		maxScoreDic = Utility.loadDictionary<int, int>(scoreDicFileName);
	}
	
	/// <summary>
	/// Returns true for a first score on a map or one higher than the stored best, and logs a
	/// high-score event with a one-based stage name. A lower or equal score leaves the best
	/// unchanged.
	/// </summary>
	public bool saveScore (int _index, int _score)
	{
		bool returnBool = false;

		if (!maxScoreDic.ContainsKey (_index))
		{
			CGLog.Normal("NEW " + _index);
			maxScoreDic.Add (_index, _score);
			returnBool = true;
		}
		else
		{
			int gotScore = maxScoreDic [_index];
			if (gotScore < _score)
			{
				CGLog.Normal ("OVER " + gotScore + " GOT " + _score);
				maxScoreDic [_index] = _score;
				returnBool = true;
			}
		}
		
		if (returnBool)
		{
			EventLogManager.sharedManager.saveEvent(EEventType.HighScore, "Stage_" + (_index + 1).ToString(), _score.ToString());
		}
		
		// Saving and the star achievement update run even when no new best was set.
		Utility.saveDictionary<int, int> (scoreDicFileName, maxScoreDic);
		AchievementExManager.sharedManager.setValue(AchievementExManager.ACHIV_CATEGORY_STAR, totalStarCount);

		return returnBool;
	}
	
	public void resetScore ()
	{
		maxScoreDic.Clear ();
		Utility.resetSavedData (scoreDicFileName);
	}
	
	public int maxScore (int _mapIndex)
	{
		int score = 0;
		if (maxScoreDic.ContainsKey (_mapIndex))
		{
			score = maxScoreDic [_mapIndex];
		}
		
		return score;
	}
	
	/// <summary>
	/// Reloads from storage if the dictionary is null.
	/// </summary>
	public Dictionary<int, int> getMaxScoreDic()
	{
		if(maxScoreDic == null)
		{
			loadScoreDic();
		}
		
		return maxScoreDic;
	}
	
	/// <summary>
	/// Sums the stars for each stored best score. It skips maps with no map data and scores worth
	/// fewer than one star.
	/// </summary>
	public int totalStarCount
	{
		get
		{
			int result = 0;
			foreach(int mapIndex in maxScoreDic.Keys)
			{
				MapData mapData = GameDataManager.Instance.getMapData(mapIndex);

				if (mapData == null)
					continue;
				
				int score = maxScoreDic [mapIndex];
				int starCount = mapData.starCount (score);
				
				if (starCount < 1)
					continue;
				
				result += starCount;
			}
			
			return result;
		}
	}
	#endregion
	
	#region REWARD_MAP_LOGIC
	
	string mapRewardFileName;
	
	Dictionary<int, int> haveMapRewardDic;
	
	void loadHaveMapRewardDic ()
	{
		haveMapRewardDic = Utility.loadDictionary<int, int>(mapRewardFileName);
	}
	
	/// <summary>
	/// The first claim of a reward id wins and records its map. Later claims return false without
	/// saving.
	/// </summary>
	public bool saveGetReward (int _rewardID, int _mapID)
	{
		if (haveMapRewardDic.ContainsKey (_rewardID))
		{
			return false;
		}
		
		haveMapRewardDic [_rewardID] = _mapID;
		Utility.saveDictionary (mapRewardFileName, haveMapRewardDic);
		
		return true;
	}

	/// <summary>
	/// True only when the reward was claimed for this exact map; a claim made on another map gives
	/// false.
	/// </summary>
	public bool isAlreadyGetReward (int _rewardID, int _mapID)
	{
		bool returnBool = false;
		
		if (haveMapRewardDic.ContainsKey (_rewardID))
		{
			int gotMapIndex = haveMapRewardDic [_rewardID];
			if (gotMapIndex == _mapID)
			{
				returnBool = true;
			}
		}
		return returnBool;
	}
	#endregion
	
	#region LEVEL_LOGIC
	int		mLevel;
	int		mExp;
	ExpData	currentExpData;

	string levelFileName;
	string expFileName;
	
	/// <summary>
	/// Goes through the setters so currentExpData is filled. A new profile writes level 1 and
	/// experience 0.
	/// </summary>
	void loadLevel ()
	{
		if (!Utility.isValueStored(levelFileName))
		{
			level = 1;
			exp = 0;
		}
		else
		{
			level = Utility.loadValue<int> (levelFileName);
			exp = Utility.loadValue<int> (expFileName);
		}
	}
	
	/// <summary>
	/// Deletes the keys and then rewrites them through the setters. Receivers hear the new level
	/// and experience with a gain of 0.
	/// </summary>
	public void resetLevelExp ()
	{
		Utility.resetSavedData (levelFileName);
		Utility.resetSavedData (expFileName);
		
		level = 1;
		exp = 0;

		foreach(IUserDataManager rec in messageReceiverList) 
		{
			rec.levelChanged(level);
			rec.expChanged(exp, currentMaxExp, 0);
		}
	}
	
	/// <summary>
	/// Levels up as many times as the total allows. Example: experience 170 plus 50 against a
	/// maximum of 180 gives one level-up that leaves 40; the loop goes on only if the new level's
	/// maximum is 40 or less. Receivers get the final experience and the raw gain.
	/// </summary>
	public bool addExp (int _value)
	{
		bool isLevelUp = false;
		exp += _value;
		while (exp >= currentMaxExp)
		{
			levelUp ();
			isLevelUp = true;
		}
		
		foreach(IUserDataManager rec in messageReceiverList) 
		{
			rec.expChanged(exp, currentMaxExp, _value);
		}
		
		return isLevelUp;
	}
	
	/// <summary>
	/// Moves the overflow into the new level and sets the flag that stays true until
	/// levelUpPopupShown. The level setter has already loaded the next level's data before
	/// receivers are told.
	/// </summary>
	void levelUp ()
	{
		if ((exp - currentMaxExp) < 0)
		{
			return;	
		}
		
		exp -= currentMaxExp;
		++level;
		
		mIsJustLevelUp = true;
		AGAchievementManager.sharedManager.setValue(EAchievementType.LevelUp, level);
		
		foreach(IUserDataManager rec in messageReceiverList) 
		{
			rec.levelChanged(level);
		}
	}
	
	/// <summary>
	/// Each assignment saves the level and refreshes currentExpData, which maxHeart and
	/// currentMaxExp read.
	/// </summary>
	int level
	{
		get
		{
			return mLevel;
		}
		set
		{
			mLevel = value;
			Utility.saveValue<int> (levelFileName, mLevel);
			currentExpData = GameDataManager.Instance.getExpData (mLevel);
		}
	}
	
	int exp
	{
		get
		{
			return mExp;
		}
		set
		{
			mExp = value;
			Utility.saveValue<int> (expFileName, mExp);
		}
	}
	
	bool mIsJustLevelUp;
	public bool isJustLevelUp 
	{
		get
		{
			return mIsJustLevelUp;
		}
	}
	
	public void levelUpPopupShown()
	{
		mIsJustLevelUp = false;
	}
	#endregion
	
	#region ITEM_TIMER
	string itemTimerFileName;
	Dictionary<EItemType, int> itemTimerDic;
	
	void loadItemTimerDic()
	{
		itemTimerDic = Utility.loadDictionary<EItemType, int> (itemTimerFileName);
	}
	
	/// <summary>
	/// Returns whole seconds since the last free use. A type never used returns 0, the same as one
	/// used just now.
	/// </summary>
	public int itemTimeAfterLastFreeUse(EItemType _type)
	{
		// 한번도 사용하지 않았을 경우.
		if (!itemTimerDic.ContainsKey (_type))
		{
			return 0;
		}
		
		int lastUsedTimeSec = itemTimerDic[_type];
		// Ticks are 100-nanosecond units, so dividing by 10,000,000 gives whole seconds from
		// beginDateTime.
		int secPassPreUsed = (int)((DateTime.UtcNow.Ticks - beginDateTime.Ticks) / 10000000);
		return secPassPreUsed - lastUsedTimeSec;
	}
	
	public void saveFreeUseTime(EItemType _type)
	{
		// 첫 기준일 2013년 1월 1일로부터 몇 초.
		int secPassed = (int)((DateTime.UtcNow.Ticks - beginDateTime.Ticks) / 10000000);

		if (!itemTimerDic.ContainsKey(_type))
		{
			itemTimerDic.Add (_type, secPassed);
		}
		else
		{
			itemTimerDic[_type] = secPassed;
		}
		Utility.saveDictionary(itemTimerFileName, itemTimerDic);
	}
	#endregion
	
	/// <summary>
	/// Does nothing at the maximum and returns false, so time spent full never counts toward a
	/// heart. It returns true when at least one whole second was added.
	/// </summary>
	public bool updateLoop (float _delta)
	{
		if (mCurHeart >= maxHeart)
			return false;
		
		bool changed = false;
		timer += _delta;
		// The test is strictly greater than 1: two 0.7-second deltas give 1.4, move 1 second into
		// mSeconds and leave 0.4.
		if (timer > 1)
		{
			int second = (int)timer;
			changed = true;
			mSeconds += second;
			timer -= second;
		}
		
		// Each full charge period adds a heart through the setter and subtracts the period.
		// Example: period 600 and mSeconds 1250 give two hearts and leave 50.
		if (mSeconds >= mHeartChargeTime)
		{
			while (true)
			{
				if (mCurHeart < maxHeart)
				{
					++currentHeart;
				}
				mSeconds -= mHeartChargeTime;
				
				if (mSeconds < mHeartChargeTime)
				{
					// The saved charge start becomes now minus the leftover seconds, so the next
					// loadTimeNHeart measures from the same point.
					saveTime (secondsFromBeginning - mSeconds);
					break;
				}
			}
		}
		return changed;
	}
	
	#region TIMER_UTILS
	public float aimReadyTime
	{
		get
		{
			return 0.04f;
		}
	}
	
	public float aimReduceWhenMoveTime
	{
		get
		{
			return 0.1f;
		}
	}
	
	#endregion
	
	#region LEVEL
	public int currentLevel
	{
		get
		{
			return mLevel;
		}
	}
	
	public int currentExp
	{
		get
		{
			return mExp;
		}
	}
	
	/// <summary>
	/// Experience needed to level up; 180 when no level data is loaded.
	/// </summary>
	public int currentMaxExp
	{
		get
		{
			if(currentExpData == null)
			{
				return 180;
			}
			return currentExpData.maxExp;
		}
	}
	#endregion

	#region DAILY_BONUS
	string dailyBonusDayName;
	/// <summary>
	/// Local time from which the next daily bonus can be claimed.
	/// </summary>
	DateTime dailyBonusGetTime;
	
	string dailyBonusPhaseName;
	int mDailyBonusPhase;
	
	string dailyBonusCountName;
	int mDailyBonusCount;
	
	void loadDailyBonusTime()
	{
		dailyBonusGetTime = findDailyBonusGetTime();
		
		loadPhaseAndCount();
	}
	
	/// <summary>
	/// A missing phase or count is written as 0, so later loads always find both keys.
	/// </summary>
	void loadPhaseAndCount()
	{
		if (!Utility.isValueStored(dailyBonusPhaseName))
		{
			mDailyBonusPhase = 0;
			Utility.saveValue<int>(dailyBonusPhaseName, mDailyBonusPhase);
		}
		else
		{
			mDailyBonusPhase = Utility.loadValue<int>(dailyBonusPhaseName);
		}
		
		if (!Utility.isValueStored(dailyBonusCountName))
		{
			mDailyBonusCount = 0;
			Utility.saveValue<int>(dailyBonusCountName, mDailyBonusCount);
		}
		else
		{
			mDailyBonusCount = Utility.loadValue<int>(dailyBonusCountName);
		}
	}
	
	/// <summary>
	/// Parses six slash-separated numbers in the layout that dateString writes. It returns a fixed
	/// early time when nothing is stored, so the first bonus is open at once. A parse failure is
	/// logged and gives the current local time.
	/// </summary>
	DateTime findDailyBonusGetTime()
	{
		if (!Utility.isValueStored(dailyBonusDayName))
		{
			return new DateTime(2000, 1, 1);
		}
		else
		{
			string timeString = Utility.loadValue<string>(dailyBonusDayName);

			string[] timeStrSplit = timeString.Split(new char[]{'/'});
			
			try
			{
				int year = int.Parse(timeStrSplit[0]);
				int month = int.Parse(timeStrSplit[1]);
				int day = int.Parse(timeStrSplit[2]);
				int hour = int.Parse(timeStrSplit[3]);
				int minute = int.Parse(timeStrSplit[4]);
				int second = int.Parse(timeStrSplit[5]);
				
				return new DateTime(year, month, day, hour, minute, second);
			}
			catch(Exception e)
			{
				CGLog.Warning("CANNOT PARSE BECAUSE " + e);
			}
		}
		
		return DateTime.Now;
	}
	
	/// <summary>
	/// Next local midnight: today at 00:00:00 plus one day.
	/// </summary>
	DateTime findNextDailyBonusTime()
	{
		DateTime now = DateTime.Now;
		DateTime nextDailyBonusTime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);		
		nextDailyBonusTime = nextDailyBonusTime.AddDays(1);

		return nextDailyBonusTime;
	}
	
	/// <summary>
	/// 172800 seconds is two days past the stored next-claim midnight. Beyond that, the count
	/// resets to 0 in memory only, and the saved count is replaced at the next getDailyBonus.
	/// </summary>
	public void refreshDailyBonusCount()
	{
		DateTime savedGetTime = findDailyBonusGetTime();
		DateTime now = DateTime.Now;
		long totalSecond = (now.Ticks - savedGetTime.Ticks) / 10000000;
		if (totalSecond > 172800)
		{
			mDailyBonusCount = 0;
		}
	}

	/// <summary>
	/// Stores the next local midnight as the earliest next claim, then advances the streak count
	/// within the current phase.
	/// </summary>
	public void getDailyBonus()
	{
		DateTime nextDailyBonusTime = findNextDailyBonusTime();
		
		string dateStr = dateString(nextDailyBonusTime);
		Utility.saveValue<string>(dailyBonusDayName, dateStr);
		dailyBonusGetTime = nextDailyBonusTime;
				
		List<DailyBonusData> dailyBonusData = GameDataManager.Instance.getAllDailyBonusData(mDailyBonusPhase);
		
		FlurryLogManager.sharedManager.logDailyBonusEvent(mDailyBonusCount + 1);
		
		++mDailyBonusCount;
		// When the count reaches the phase's entry count, it resets and the phase advances.
		// Example: 7 entries and count 6 become 7, which starts the next phase. If that phase has
		// no data, the phase wraps to 0.
		if (mDailyBonusCount >= dailyBonusData.Count)
		{
			mDailyBonusCount = 0;
			
			FlurryLogManager.sharedManager.logDailyBonusClearEvent(mDailyBonusPhase + 1);
			
			mDailyBonusPhase++;

			dailyBonusData = GameDataManager.Instance.getAllDailyBonusData(mDailyBonusPhase);
			if (dailyBonusData == null || dailyBonusData.Count <= 0)
			{
				mDailyBonusPhase = 0;
			}
			
			Utility.saveValue<int>(dailyBonusPhaseName, mDailyBonusPhase);
		}
		
		Utility.saveValue<int>(dailyBonusCountName, mDailyBonusCount);
	}
	
	public int dailyBonusPhase
	{
		get
		{
			return mDailyBonusPhase;
		}
	}
	
	public int dailyBonusCount
	{
		get
		{
			return mDailyBonusCount;
		}
	}
	
	/// <summary>
	/// Writes numbers without padding, so a time of 9:05:00 ends in "/9/5/0".
	/// </summary>
	string dateString(DateTime _time)
	{
		string dateString = string.Empty;
		
		dateString += _time.Year.ToString() + "/";
		dateString += _time.Month.ToString() + "/";
		dateString += _time.Day.ToString() + "/";
		dateString += _time.Hour.ToString() + "/";
		dateString += _time.Minute.ToString() + "/";
		dateString += _time.Second.ToString();
		
		return dateString;		
	}
	
	/// <summary>
	/// True only when the current local time is strictly past dailyBonusGetTime.
	/// </summary>
	public bool canDailyBonusGet
	{
		get
		{
			DateTime now = DateTime.Now;
			int result = DateTime.Compare(dailyBonusGetTime, now);
			if (result < 0)
			{
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Whole seconds left until the next claim; negative once it is open.
	/// </summary>
	public float deltaSeconds
	{
		get
		{
			DateTime now = DateTime.Now;
			long totalSecond = (dailyBonusGetTime.Ticks - now.Ticks) / 10000000;
			return (totalSecond);
		}
	}
	
	/// <summary>
	/// True only with no money and no stored daily bonus time.
	/// </summary>
	public bool isFirstDailyBonus
	{
		get
		{
			if (money > 0)
			{
				return false;
			}
			else if (Utility.isValueStored(dailyBonusDayName))
			{
				return false;
			}
			
			return true;
		}
	}
	#endregion
		
	#region UID
	string uidFileName;
	string mUID = string.Empty;
	/// <summary>
	/// The getter reads storage on every call. When the key is absent it stores an empty string and
	/// returns that.
	/// </summary>
	public string uid
	{ 
		get
		{
			if (!Utility.isValueStored (uidFileName))
			{
				mUID = string.Empty;
				Utility.saveValue<string> (uidFileName, string.Empty);
			}
			else
			{
				mUID = Utility.loadValue<string> (uidFileName);
			}
			return mUID;
		}
		set
		{
			mUID = value;
			Utility.saveValue<string> (uidFileName, mUID);
		}
	}
	#endregion
	
	#region FACEBOOK_FRIENDS_CACHE
	string fbFriendsCacheName;

	public Dictionary<string, string> loadFbFriendCache()
	{
		return Utility.loadDictionary<string, string>(fbFriendsCacheName);
	}
	
	/// <summary>
	/// Each friend's id maps to the name joined directly to the photo URL. A repeated id makes
	/// Dictionary.Add throw before anything is saved.
	/// </summary>
	public void saveFbFriendCache(List<Buddy> listFriend)
	{
		Dictionary<string, string> buddyDic = new Dictionary<string, string>();
		foreach(Buddy buddy in listFriend)
		{
			string nametag = buddy.name + buddy.photo_url;
			buddyDic.Add(buddy.id, nametag);
		}
		
		Utility.saveDictionary<string, string>(fbFriendsCacheName, buddyDic);
	}
	
	public void clearFbFriendCache()
	{
		Utility.resetSavedData(fbFriendsCacheName);
	}
	#endregion
	
	#region REVIEW
	/// <summary>
	/// Any stored value other than the default -1 counts as "do not show".
	/// </summary>
	public bool isNotShowReview()
	{
		int reviewState = PlayerPrefs.GetInt("REVIEW-STATE",-1);
		if(reviewState != -1)
		{
			
			return true;
		}
		
		return false;
	}
	
	public void setNotShowReview()
	{
		PlayerPrefs.SetInt("REVIEW-STATE",1);			
	}
	#endregion
	
	#region EVENT_POPUP_CONFIRM
	string confirmEventPopupFileName;
	List<int> confirmEventPopup;

	public bool isConfirmedEventPopup(int eventIndex)
	{
		if(confirmEventPopup.Contains(eventIndex))
		{
			return true;
		}
		return false;
	}
	
	public void loadConfirmEventPopupCache()
	{
		confirmEventPopup = Utility.loadList<int>(confirmEventPopupFileName);
	}
	
	/// <summary>
	/// Ignores duplicate indexes and saves the list only when it grows.
	/// </summary>
	public void addConfirmEventPopupCache(int stageEventIndex)
	{
		if(confirmEventPopup.Contains(stageEventIndex))
		{
			return;
		}
		confirmEventPopup.Add(stageEventIndex);
		Utility.saveList<int>(confirmEventPopupFileName, confirmEventPopup);
	}
	
	/// <summary>
	/// Reloads from storage after the deletion so the list in memory matches what is stored.
	/// </summary>
	public void resetConfirmEventPopupCache()
	{
		Utility.resetSavedData(confirmEventPopupFileName);
		loadConfirmEventPopupCache();
	}
	#endregion

	#region STAGE_RANK_HISTORY
	/// <summary>
	/// Kept in memory only; it is lost when the process ends.
	/// </summary>
	Dictionary<int, List<Buddy>> dicStageRankHistory;
	
	public List<Buddy> getStageRankCache(int mapIndex)
	{
		if(dicStageRankHistory == null)
		{
			return null;
		}
					
		if(!dicStageRankHistory.ContainsKey(mapIndex))
		{
			return null;
		}
		
		return dicStageRankHistory[mapIndex];
	}
	
	/// <summary>
	/// Empty lists are ignored. A new list replaces the one for the same map, and the caller's list
	/// object is stored as passed.
	/// </summary>
	public void setStageRankCache(int mapIndex, List<Buddy> rankList)
	{
		if(dicStageRankHistory == null)
		{
			return;
		}
		
		if(rankList.Count == 0)
		{
			return;
		}
		
		if(dicStageRankHistory.ContainsKey(mapIndex))
		{
			dicStageRankHistory.Remove(mapIndex);
		}
		
		dicStageRankHistory.Add(mapIndex, rankList);
	}
	#endregion
	
	public void setConfirmPopup (int stageEventIndex)
	{

	}
	
	#region Retention Day 1+ Timer & Local_Push
	string heartLocalPushIdsFileName;
	string retentionLocalPushFlagFileName;
	
	/// <summary>
	/// Schedules three retention notices once, then stores "Y" so later calls do nothing.
	/// </summary>
	public void scheduleRetentionPushNotification()
	{
		string retentionLocalPushFlag = Utility.loadValue<string>(retentionLocalPushFlagFileName);
		
		if(retentionLocalPushFlag == null || !retentionLocalPushFlag.Equals("Y"))
		{
			// The delays work out to 1, 3 and 7 days after scheduling.
			long firstNotificationTimeInSeconds = 1 * 24 * 60 * 60;
			long secondNotificationTimeInSeconds = 2 * 24 * 60 * 60 + (1 * 24 * 60 * 60);
			long thirdNotificationTimeInSeconds = 4 * 24 * 60 * 60 + (3 * 24 * 60 * 60);
			
			string firstNotificationString = Localization.Get("first_local_notification");
			string secondNotificationString = Localization.Get("second_local_notification");
			string thirdNotificationString = Localization.Get("third_local_notification");
			
			SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Wicked Snow White", firstNotificationString, (int)firstNotificationTimeInSeconds);
			SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Wicked Snow White", secondNotificationString, (int)secondNotificationTimeInSeconds);
			SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Wicked Snow White", thirdNotificationString, (int)thirdNotificationTimeInSeconds);
			
			Utility.saveValue<string>(retentionLocalPushFlagFileName, "Y");
		}
	}
	
	#endregion
}
