/*
 * Runs the in-game item side panel and the "buy more chance" offer shown when a stage is failed.
 * Awake decides whether the offer adds moves or time from whether a move limit is set, and loads
 * the matching item list. gameOver opens the popup, and the count of continues picks which item in
 * that list is offered. gameContinued and gameFailed report the outcome back to TileManager. The
 * panel slides between a shown and a hidden position, and it is hidden or shown outright when the
 * option UI notifications arrive.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class GameSceneItemUIManager : MonoBehaviour
{
	public ItemSideUIManager sideUIManager;
	
	// using item
	public GameSceneItemUsingUIManager itemUsingUIObject;
	
	public BuyMoreChancePopup moreChancePopupSample;
	
	private BuyMoreChancePopup moreChancePopup = null;
	
	private EEtcItemType itemType;
	
	private List<ItemEtcData> itemDataList;
	
	private TileManager tManager;

	/// <summary>
	/// Set in Awake to 120 units below the panel's starting local position.
	/// </summary>
	private Vector3 itemHidePosition;

	private Vector3 itemShowPosition;

	/// <summary>
	/// Guards isShowing so a new slide is ignored until the current one calls showingMoveEnded.
	/// </summary>
	private bool sideUIAnimating = false;

	private bool alreadyFailed = false;


	private int gameOverCount;
	
	
	private void Awake ()
	{
		// A move limit takes precedence, so the time item is used only for stages with no move
		// limit.
		if (GameManager.Instance.getMoveCountLimit() > 0)
		{
			itemType = EEtcItemType.AddMoreMoveWhenFail;
		}
		else if (GameManager.mapData.getTimeLimit() > 0)
		{
			itemType = EEtcItemType.AddMoreTimeWhenFail;
		}
		
		
		itemDataList = GameDataManager.Instance.getAllEtcItemDatas(itemType);
		if (itemDataList == null || itemDataList.Count <= 0)
		{
			CGLog.Error("CANNOT FIND ETC ITEM DATA");
		}
		
		
		tManager = TileManager.Instance;


		this.sideUIManager.makingUIType = EItemSideUIType.GameItem;
		// The show position is read after the side UI is reset, so it is the panel's position at
		// that point.
		this.sideUIManager.resetItemWithMapData(GameManager.mapData);
		this.itemShowPosition = this.sideUIManager.gameObject.transform.localPosition;
		this.itemHidePosition = itemShowPosition;
		this.itemHidePosition.y -= 120.0f;

		this.gameOverCount = 0;

		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnHideOptionUI, Message.HideOptionUI, null);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnShowOptionUI, Message.ShowOptionUI, null);
	}
	
	public bool isShowing
	{
		set
		{
			if (!this.sideUIAnimating)
			{
				this.sideUIAnimating = true;
			
				// If the panel is already at the target, there is no tween and the guard flag is
				// cleared at once.
				var willMovePos = value ? this.itemShowPosition : this.itemHidePosition;

				if (this.sideUIManager.gameObject.transform.localPosition == willMovePos)
				{
					showingMoveEnded();
				}
				else
				{
					var tween1 = TweenPosition.Begin (this.sideUIManager.gameObject, 0.30f, willMovePos);
					tween1.steeperCurves = true;
					tween1.method = value ? UITweener.Method.EaseIn : UITweener.Method.EaseOut;
					// NGUI calls back by method name on eventReceiver, so the name is taken from
					// the delegate rather than written as a string.
					tween1.callWhenFinished = (new Action(this.showingMoveEnded)).Method.Name;
					tween1.eventReceiver = this.gameObject;
				}
			}
		}						
	}
	
	private void showingMoveEnded()
	{
		this.sideUIAnimating = false;
	}
	
	
	/// <summary>
	/// The continue count indexes the item list, clamped to its last entry: with 3 items and a
	/// count of 5, index 2 is used.
	/// </summary>
	private ItemEtcData currentItemData
	{
		get
		{
			if (itemDataList == null || itemDataList.Count <= 0)
			{
				return null;
			}
			
			int currentIndex = gameOverCount;
			if (currentIndex > itemDataList.Count - 1)
			{
				currentIndex = itemDataList.Count - 1;
			}
			
			if (currentIndex < 0)
			{
				currentIndex = 0;
			}
			
			return itemDataList[currentIndex];
		}
	}
	
	/// <summary>
	/// Returns true while the offer popup is up; false lets the caller go on with the normal
	/// failure, as for maps with index below 5 or when no item data exists.
	/// </summary>
	public bool gameOver()
	{
		if (currentItemData == null)
		{
			return false;
		}
		
		if (GameManager.mapData.getIndex() < 5)
		{
			return false;
		}
		
		// A second call reuses the popup already shown instead of adding another.
		if (moreChancePopup != null)
		{
			// 이미 게임오버 팝업을 띄웠다
			return true;
		}
		
		GameObject popup = NGUITools.AddChild(UIPanelFinder.Panel.gameObject, moreChancePopupSample.gameObject);
		
		this.moreChancePopup = popup.GetComponent<BuyMoreChancePopup>();
		if (this.moreChancePopup == null)
		{
			return false;
		}
		
		moreChancePopup.setEtcData(currentItemData);
		moreChancePopup.gameOverCount = this.gameOverCount;
		
		GameSceneSound.Instance.stopBGM();
		
		return true;
	}
	
	private void gameContinued()
	{
		// The count is raised before the item is read, so the bonus applied is the one at the new
		// count's clamped index.
		gameOverCount++;
		
		ItemEtcData itemData = currentItemData;
		if (itemData != null)
		{
			if (itemType == EEtcItemType.AddMoreMoveWhenFail)
			{
				GameManager.Instance.addMoveCountLimit(itemData.itemValue);
			}
			else if (itemType == EEtcItemType.AddMoreTimeWhenFail)
			{
				GameManager.Instance.addTime(itemData.itemValue);
			}
		}
		
		GameManager.Instance.continueGame();
		
		tManager.continuePopupClosed(true, itemData.bonusBombTileType);
	}
	
	private void gameFailed()
	{
		// Makes sure TileManager is told of the failure only once.
		if (alreadyFailed)
		{
			return;
		}
		alreadyFailed = true;
		
		CGLog.Normal("gameFailed sent");
		tManager.continuePopupClosed(false);
	}
	
	
	public void refreshItem()
	{
		// Exact type comparison, so a subclass of ItemSideUIUsingItem is not refreshed.
		if (this.sideUIManager.component.GetType() == typeof(ItemSideUIUsingItem))
		{
			var usingItemManager = (ItemSideUIUsingItem)this.sideUIManager.component;
			usingItemManager.refreshButtons();
		}
	}
	
	public void pickaxeReady()
	{
		this.isShowing = false;
		this.itemUsingUIObject.isShowing = true;
	}

	protected void OnHideOptionUI(Notification notification)
	{
		if(this.sideUIManager != null)
		{
			this.sideUIManager.gameObject.SetActive(false);
		}
	}

	protected void OnShowOptionUI(Notification notification)
	{
		if(this.sideUIManager != null)
		{
			this.sideUIManager.gameObject.SetActive(true);
		}
	}

	private void OnDestroy()
	{
		// The observers added in Awake are removed here, guarded in case the notification center
		// has already been torn down.
		if(SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnHideOptionUI);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnShowOptionUI);
		}
	}
}
