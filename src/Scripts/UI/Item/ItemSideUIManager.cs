/*
 * Builds and places the item side panel for makingUIType. Map and game panels are built in code as
 * ItemSideUIUsingItem, and other types are cloned from sampleList by enum index.
 * resetItemWithMapData replaces any existing panel before passing the map data on, and
 * setUIVisible hides the manager by moving it 900 units down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 아이템 팝업을 띄우는 클래스
/// </summary>
public class ItemSideUIManager : MonoBehaviour 
{
	public List<ItemSideUIComponent> sampleList;
	
	public ItemButton buttonSample;
		
	public EItemSideUIType makingUIType;
	
	public ItemSideUIComponent component;

	
	private Vector3 appearPosition;
	private Vector3 disappearPosition;
	
	public ItemBuyComponent buyComponent;
	
	public ItemUnlockPopup unlockPopupSampleForGameScene;
	
	private ItemSideUIComponent makeComponent(EItemSideUIType _type)
	{
		// This local gameObject shadows the manager's own, so base.gameObject is used for the
		// parent below.
		GameObject gameObject = new GameObject("SIDE_UI_" + _type.ToString());
		
		ItemSideUIComponent component = null;
		switch (_type) {
		case EItemSideUIType.MapItem:
		case EItemSideUIType.GameItem:
			component = gameObject.AddComponent<ItemSideUIUsingItem>();

			ItemSideUIUsingItem item = (ItemSideUIUsingItem) component;
			if (_type == EItemSideUIType.MapItem) {
				item.sceneType = EItemSideUISceneType.Map;
			}
			else {
				item.sceneType = EItemSideUISceneType.Game;
				// Here only the game panel gets the buy popup; component.buyComponent is set again
				// below for both types.
				item.buyComponent = buyComponent;
			}
			item.buttonSample = buttonSample;
			
			if (_type == EItemSideUIType.GameItem) {
				item.unlockPopupSample = unlockPopupSampleForGameScene;
			}
			
			break;
		}
		
		component.buyComponent = buyComponent;
		
		gameObject.transform.parent = base.gameObject.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		
		
		return component;
	}
	
	
	private ItemSideUIComponent makeComponentWithPrefab(EItemSideUIType _type)
	{
		int index = (int) _type;
		
		// sampleList must be ordered like EItemSideUIType, because the enum value is used as the
		// list index.
		ItemSideUIComponent sample = sampleList[index];
		GameObject gameObject = NGUITools.AddChild(base.gameObject, sample.gameObject);
		
		return gameObject.GetComponent<ItemSideUIComponent>();
	}
	
	void Awake() 
	{
		appearPosition = base.gameObject.transform.localPosition;
		
		disappearPosition = appearPosition;
		disappearPosition.y -= 900;
	}
	
	public void setUIVisible(bool _value)
	{
		Vector3 pos 
			= _value ? appearPosition : disappearPosition;
		base.gameObject.transform.localPosition = pos;
	}
	
	private void resetComponent()
	{
		if (component != null) {
			// Unity's Destroy takes effect at the end of the frame, so the old and new panels
			// exist together until then.
			Destroy(component.gameObject);
		}
		
		if (sampleList == null ||
			sampleList.Count <= 0 ||
			makingUIType == EItemSideUIType.MapItem ||
			makingUIType == EItemSideUIType.GameItem) {
			
			component = makeComponent(makingUIType);
		}
		else {
			component = makeComponentWithPrefab(makingUIType);
		}
	}
	
	public void resetItemWithMapData(MapData _m)
	{
		resetComponent();
		
		if (component != null && _m != null) {
			
			// This is an exact type match, so a subclass of ItemSideUIUsingItem would not get the
			// map data.
			if (typeof(ItemSideUIUsingItem) == component.GetType()) {
				
				ItemSideUIUsingItem item = (ItemSideUIUsingItem) component;
				item.setMapData(_m);
			}
		}
	}
	
	public void cancelItem()
	{
		if (component != null) {
			component.cancelItem();
		}
	}
	
	// for UnlockPopup
	public ItemSideUIComponent currentComponent {
		get { return component; }
	}
}
