/*
 * Fills a side panel with four item buttons cloned from a sample, taking item types from the map
 * data list that matches the scene type. It keeps the buttons that got a real item so they can be
 * refreshed later. Each real button is registered with the save manager's queue, and that decides
 * whether it starts locked. In the map scene the panel then shows unlock popups, one per button
 * popped from the save manager after a short delay. cancelItem refunds the price of every stocked
 * item and clears the game's item dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemSideUIUsingItem : ItemSideUIComponent {	
	public EItemSideUISceneType sceneType;
	
	public ItemButton buttonSample;
	public ItemUnlockPopup unlockPopupSample;
	
	private ItemUnlockPopup currentUnlockPopup;
	/// <summary>
	/// Holds only the buttons that got a real item type; it is created in initComponent, so
	/// setMapData must run after initialization.
	/// </summary>
	List<ItemButton> buttons;
	
	protected override void initComponent() {
		base.initComponent();		
		buttons = new List<ItemButton>();
	}
	
	public void setMapData(MapData _m) {
		if (_m == null) {
			CGLog.Warning("WHAT");
			return;
		}
		
		List<EItemType> items = new List<EItemType>();
		List<EItemType> source = null;
		
		switch (sceneType) {
			case EItemSideUISceneType.Map:
				source = _m.itemBeforeGameList;
				break;
				
			case EItemSideUISceneType.Game:
				source = _m.itemInGameList;
				break;
		}
		
		if (source == null) {
			return;
		}
		
		// The loop below reads this copy, and any slot past its end becomes an empty button.
		foreach (EItemType item in source) {
			items.Add(item);
		}
		
		UIAtlas atlas = AtlasLoader.Loader.commonAtlas;
		
		// Game buttons run right to left and map buttons left to right: Game x is 179, 88, -3,
		// -94, and Map x is -129.7, -39.9, 49.9, 139.7.
		float buttonGapX = sceneType == EItemSideUISceneType.Game ? -91.0f : 89.8f;
		float startpointX = sceneType == EItemSideUISceneType.Game ? 179.0f : -129.7f;
		
		for (int i = 0; i < 4; i++) {
			GameObject buttonObject = NGUITools.AddChild(gameObject, buttonSample.gameObject);
			ItemButton button = buttonObject.GetComponent<ItemButton>();
			if (button == null) {
				continue;
			}
			
			float posX = startpointX + i * buttonGapX;
			float posY = sceneType == EItemSideUISceneType.Game ? -113.0f : -97.5f; 
			Vector3 pos = new Vector3(posX, posY, 0);
			
			button.transform.localPosition = pos;
			button.buyComponent = buyComponent;
			button.plateUIType = sceneType == EItemSideUISceneType.Game ? 
				EItemSideUIType.InGame : EItemSideUIType.BeforeGame;
			
			// A negative boss ID marks a normal stage.
			button.isBossStage = _m.bossID >= 0;
			
			if (i < items.Count) {
				EItemType itemType = items[i];
				if (itemType != EItemType.Invalid) {
					button.setIndex(i);
					button.setItemType(itemType);
					
					buttons.Add(button);
					// A true result means the button was queued for unlocking, so it stays locked
					// until its unlock popup's next button appears.
					if (ProcessSaveManager.sharedManager.addItemButtonToQueue(button)) {
						button.isUnlocked = false;
					}
					else {
						button.isUnlocked = true;
					}
					continue;
				}				
			}
			
			button.setEmptyItem();
		}
		
		if (sceneType != EItemSideUISceneType.Map) {
			return;
		}
		
		showUnlockPopup();
	}
	
	public void showUnlockPopup() {
		smallPopupClosed();
	}
	
	void smallPopupClosed() {
		if (currentUnlockPopup != null) {
			GameObject.Destroy(currentUnlockPopup.gameObject);
			currentUnlockPopup = null;
		}
		
		// Unity's Invoke finds makeNewUnlockPopup by name and calls it 0.32 seconds later.
		Invoke("makeNewUnlockPopup", 0.32f);
	}
	
	void makeNewUnlockPopup() {
		ItemButton button = ProcessSaveManager.sharedManager.popUnlockedItemButton();
		if (button != null) {
			GameObject unlockPopupObject = 
				NGUITools.AddChild(gameObject, unlockPopupSample.gameObject);
			
			currentUnlockPopup = unlockPopupObject.GetComponent<ItemUnlockPopup>();
			if (currentUnlockPopup == null) {
				return;
			}
		
			Vector3 vecForDarkness = sceneType == EItemSideUISceneType.Map ?
				new Vector3(-9f, 35.0f, 0) : new Vector3(-6.0f, 1f, 0);
			
			currentUnlockPopup.setItemButton(button, gameObject,
				gameObject.transform.localPosition * -1f + vecForDarkness);
		}
	}
	
	public void refreshButtons() {
		foreach (ItemButton button in buttons) {
			button.refreshButton();
		}
	}
	
	public override void cancelItem()  {
		List<EItemType> itemTypes = GameManager.Instance.getItemsByStatus(EItemStatus.Stocked);
		
		foreach (EItemType type in itemTypes) {
			ItemMetaData data = GameDataManager.Instance.getItemData(type);
			
			UserDataManager.Instance.addMoney(data.price);
		}
		
		GameManager.Instance.clearItemDic();
	}
	
	public override void useItem()  {
		
	}
}
