/*
 * Holds player progress flags that persist between sessions. Each flag set is an in-memory
 * collection that Utility loads once by key and saves back in full after every change: cleared
 * tutorials, explicitly unlocked tickets, per-type bomb tip counts and item types already
 * announced. It also holds in-memory queues of tiles and item buttons waiting for a tip display,
 * plus two scene flags. The single instance is created on first access to sharedManager, and its
 * constructor runs all four loaders, which every public method needs for non-null collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProcessSaveManager
{
	#region TUTORIAL CLEARED LIST
	private List<int> clearedTutorialList = null;
	private string clearedTutorialPath = null;
	private void loadClearedTutorialList()
	{
		clearedTutorialPath = "$%YTEJGDAFGHHFNGRSDTUTDSORIFALAAAS";
		clearedTutorialList = Utility.loadList<int>(clearedTutorialPath);
	}

	public void resetTutorialCleared()
	{
		Utility.resetSavedData(clearedTutorialPath);
		clearedTutorialList.Clear();
	}

	public bool isTutorialCleared(int _mapID)
	{
		return clearedTutorialList.Contains(_mapID);
	}

	public void setTutorialCleared(int _mapID)
	{
		clearedTutorialList.Add(_mapID);
		Utility.saveList<int>(clearedTutorialPath, clearedTutorialList);
	}
	#endregion

	#region TICKET
	private List<int> unlockedTicketIDList = null;
	private string unlockedTicketPath = null;
	private void loadUnlockTicketIDList()
	{
		unlockedTicketPath = "UDFGNSBLSFDBOBCFGIKASDEDSSSSSS";
		unlockedTicketIDList = Utility.loadList<int>(unlockedTicketPath);
	}

	public void resetTicketUnlocked()
	{
		Utility.resetSavedData(unlockedTicketPath);
		unlockedTicketIDList.Clear();
	}

	/// <summary>
	/// Walks ids from _mapID down to 0, skipping ids with no ticket data, and returns true at the
	/// first ticket still locked; a negative _mapID returns false at once.
	/// </summary>
	public bool isLockedTicketRemained(int _mapID)
	{
		for(int i=_mapID;i>=0;--i)	// i >= 0
		{
			TicketData td = GameDataManager.Instance.getTicketData(i);			// 하나도 없는 얼간이인 경우가 있는지 체크
			if(td == null)
				continue;

			if(this.isTicketUnlocked(td) == false)							// 한 개라도 있나?
				return true;
		}

		return false;
	}

	public bool isTicketUnlocked(TicketData _tData)
	{
		if(unlockedTicketIDList.Contains(_tData.index))
			return true;

		// A ticket also counts as unlocked once the furthest reached map is strictly past its map;
		// e.g. maxReachedIndex 5 unlocks a ticket on map 4 but not one on map 5.
		int maxMap = GameDataManager.Instance.maxReachedIndex;
		if(maxMap > _tData.mapID)
			return true;

		return false;
	}

	public void setTicketUnlocked(int _ticketID)
	{
		if(unlockedTicketIDList.Contains(_ticketID) == false)
		{
			unlockedTicketIDList.Add(_ticketID);
			Utility.saveList<int>(unlockedTicketPath, unlockedTicketIDList);
		}
	}

	/// <summary>
	/// Returns the largest stored ticket id, or -1 when the list is empty.
	/// </summary>
	public int getLastUnlockedTicketIndex()
	{
		int lastIndex = -1;
		foreach(int i in unlockedTicketIDList)
		{
			if(i > lastIndex)
				lastIndex = i;
		}

		return lastIndex;
	}
	#endregion
	
	#region BOMB MAKE TIP
	private Dictionary<ETileType, int> bombMakeTipCountDic = null;	// tip count for making bomb
	private List<Tile> tipShowQueue = null;
	private string bombMakeTipCountPath = null;
	private int tipShowCount ;
	private void loadBombMakeTipCount()
	{
		bombMakeTipCountPath = "tip_count_for_making_bomb";
		bombMakeTipCountDic = Utility.loadDictionary<ETileType, int>(bombMakeTipCountPath);
		tipShowCount = 2;
		tipShowQueue = new List<Tile>();
	}
	
	public bool addTipShowQueue(Tile _t)
	{
		bool tipShow = false;
		ETileType category = _t.getTileType();

		if(category != ETileType.Bomb_M4
			&& category != ETileType.Bomb_M5
		   && category != ETileType.Bomb_M6)
			return false;

		// Each bomb type's tip shows on at most tipShowCount (2) calls across all sessions: the
		// first call stores 1, the second raises it to 2, and later calls see 2 and return false.
		if(bombMakeTipCountDic.ContainsKey(category) == false)
		{
			bombMakeTipCountDic.Add(category, 1);
			tipShow = true;
		}
		else
		{
			int count = bombMakeTipCountDic[category];
			if(count < tipShowCount)
			{
				bombMakeTipCountDic[category] = count + 1;
				tipShow = true;
			}
		}

		if(tipShow)
		{
			Utility.saveDictionary<ETileType, int>(bombMakeTipCountPath, bombMakeTipCountDic);
			if(tipShowQueue.Contains(_t) == false)
				tipShowQueue.Add(_t);
		}

		return tipShow;
	}

	public Tile popTipShowQueue()
	{
		// Takes from the front, so tiles come out in the order they were queued; returns null when
		// the queue is empty.
		if(tipShowQueue == null || tipShowQueue.Count <= 0)
			return null;

		Tile t = tipShowQueue[0];
		tipShowQueue.RemoveAt(0);

		return t;
	}

	public void flushTipShowQueue()
	{
		tipShowQueue.Clear();
	}

	#endregion

	#region ITEM BUTTON NEW

	private List<EItemType> unlockedItemList = null;
	private string unlockedItemPath = null;
	private List<ItemButton> justUnlockedButtonQueue = null;
	private void loadUnlockedItem()
	{
		unlockedItemPath = "unlocked_item_list";
		unlockedItemList = Utility.loadList<EItemType>(unlockedItemPath);
		justUnlockedButtonQueue = new List<ItemButton>();
	}

	public bool addItemButtonToQueue(ItemButton _button)
	{
		EItemType type = _button.itemData.itemType;
		// Each item type is queued only the first time it is seen, because the type is saved to
		// the persistent list right away.
		if(unlockedItemList.Contains(type))
			return false;

		justUnlockedButtonQueue.Add(_button);
		if(unlockedItemList.Contains(type) == false)
			unlockedItemList.Add(type);
		
		Utility.saveList<EItemType>(unlockedItemPath, unlockedItemList);

		return true;
	}

	/// <summary>
	/// Returns the queue itself, so a caller that changes the list changes the queue.
	/// </summary>
	public List<ItemButton> justUnlockedButtonList
	{
		get { return justUnlockedButtonQueue; }
	}

	public ItemButton popUnlockedItemButton()
	{
		if(justUnlockedButtonQueue == null || justUnlockedButtonQueue.Count <= 0)
			return null;

		ItemButton ib = justUnlockedButtonQueue[0];
		justUnlockedButtonQueue.Remove(ib);

		return ib;
	}

	public void flushUnlockedItemQueue()
	{
		justUnlockedButtonQueue.Clear();
	}
	#endregion
		
	#region SINGLETON
	private static ProcessSaveManager singletonInstance = null;
	public static ProcessSaveManager sharedManager
	{
		get 
		{ 
			if(singletonInstance == null) 
			{
				singletonInstance = new ProcessSaveManager();
				
				if(singletonInstance == null)
					CGLog.Warning("CANNOT MAKE SINGLETON");
			}
			return singletonInstance; 
		}
	}

	#endregion

	private bool mSceneWillChange 
	{
		get;
		set;
	}

	public bool sceneWillChange
	{
		get { return mSceneWillChange; }
		set { mSceneWillChange = value; }
	}

	private bool mIsGameJustStarted;
	public bool isGameJustStarted
	{
		get { return mIsGameJustStarted; }
		// The flag starts true in the constructor and the setter ignores true, so once cleared it
		// stays false for the life of the instance.
		set { if(value == false) mIsGameJustStarted = value; }
	}


	#region INITIALIZE

	public ProcessSaveManager()
	{
		loadClearedTutorialList();
		loadUnlockTicketIDList();
		loadBombMakeTipCount();
		loadUnlockedItem();

		mSceneWillChange = false;
		mIsGameJustStarted = true;
	}
	#endregion
}
