/*
 * Drives one item slot button: its icon, a background chosen by slot index, a count badge or plus
 * sign, and a check marker. setItemType loads the item's metadata from GameDataManager and its
 * owned count from UserDataManager, then hands the data to buyComponent. OnClick then does one of
 * three things. On map plates it toggles selection and records the status in GameManager; on
 * in-game plates it uses the item at once, but only while the game is stopped and not ending. With
 * nothing owned, or on an empty slot, it toggles the buy panel. Set plateUIType, buyComponent and
 * isBossStage before calling setItemType, setEmptyItem or isUnlocked.
 */
using UnityEngine;

using System;
using FiveRocksUnity;

/// <summary>
/// 플레이어 아이템을 표현해주는 버튼
/// </summary>
public class ItemButton : MonoBehaviour
{
	/// <summary>
	/// Stays null until setItemType finds data, and refreshButton, resetCountLabel and OnClick read
	/// it without a null check.
	/// </summary>
	private ItemMetaData mItemData;
	public ItemMetaData itemData {
		get { return mItemData; }
	}
	
	/// <summary>
	/// Chooses between map behaviour (toggle a selection) and in-game behaviour (use at once); it
	/// is not serialized, so code must set it.
	/// </summary>
	[System.NonSerialized]
	public EItemSideUIType plateUIType;
	
	[HideInInspector]
	public UISprite plusSprite; 
	
	[HideInInspector]
	public UISprite iconSprite; 
	
	[HideInInspector]
	public UISprite iconBGSprite; 
	
	[HideInInspector]
	public UISprite checkedSprite;
	
	[HideInInspector]
	public UISprite checkedBadgeSprite; 
	
	[HideInInspector]
	public UISprite countBG;
	
	[HideInInspector]
	public UILabel countLabel;
	
	[System.NonSerialized]
	public ItemBuyComponent buyComponent;
	
	private GameObject mMessageReceiver;
	public GameObject messageReceiver {
		set { mMessageReceiver = value; }
	}
	
	/// <summary>
	/// Prefix for the locked background sprite; before isBossStage is first set it is null, and
	/// concatenating null gives plain "item_locked".
	/// </summary>
	private string bossPrefix;
	private bool mIsBossStage;
	public bool isBossStage {
		set { 
			mIsBossStage = value; 
			
			if (mIsBossStage) {
				bossPrefix = "boss_";
			}
			else {
				bossPrefix = string.Empty;
			}
		}
	}

	/// <summary>
	/// Owned count cached by resetCountLabel; OnClick branches on this cached value, not on a fresh
	/// lookup.
	/// </summary>
	private int itemCount;
	
	private int index;
	
	private bool mIsChecked;
	/// <summary>
	/// Shows or hides the marker by alpha only, so both checked sprites must be assigned before
	/// Awake runs.
	/// </summary>
	public bool IsChecked {
		get { return mIsChecked; }
		set {
			mIsChecked = value;
			
			if (value) {
				checkedSprite.alpha = 1.0f;
				checkedBadgeSprite.alpha = 1.0f;
			}
			else {
				checkedSprite.alpha = 0.0f;
				checkedBadgeSprite.alpha = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// Public field, so it can be set without the visual changes in isUnlocked, as setEmptyItem
	/// does.
	/// </summary>
	public bool mIsUnlocked;
	public bool isUnlocked {
		get { return mIsUnlocked; }
		set { 
			mIsUnlocked = value; 
		
			if (mIsUnlocked) {
				//if node is unlocked, lock back becomes invisible
				iconSprite.color = Color.white;
				// Replaces the locked background with the stored slot's own background; an index
				// never set is 0, giving "item_back_1".
				setIndex(index);
			}
			else {
				iconSprite.color = disableColor;
				iconBGSprite.spriteName = bossPrefix + "item_locked";
			}
		}
	}
	
	private bool isEmptyItem;
	
	void Awake()
	{
		IsChecked = false;
		
	}

	public void refreshButton() {
		setItemType(mItemData.itemType);
	}
	
	/// <summary>
	/// Types sharing art map to one sprite, e.g. BGame_M5 and InGame_M5 both give
	/// "boss_me_bomb_5_0"; any type not listed returns null.
	/// </summary>
	public static string itemIconSrc(EItemType _type)
	{
		
		string spriteName = null;
		
		switch (_type) {
		case EItemType.BGame_M4:
            spriteName = "boss_me_bomb_4_0";
			break;
		case EItemType.BGame_M5:
		case EItemType.InGame_M5:
            spriteName = "boss_me_bomb_5_0";
			break;
		case EItemType.BGame_M6: 
		case EItemType.InGame_M6:
            spriteName = "boss_me_bomb_6_0";
			break;
		case EItemType.BGame_7Combo: 
		case EItemType.BGame_8Combo: 
		case EItemType.InGame_8Combo: 
			spriteName = "item_8combo";
			break;
		case EItemType.BGame_RandomBomb: 
			spriteName = "item_magic_skill";
			break;
		case EItemType.BGame_RemoveOneColorPermanant:
			spriteName = "item_magic_brush";
			break;
		case EItemType.BGame_AddMoveCount:
			spriteName = "item_moves_3";
			break;
		case EItemType.InGame_RemoveOneArea:
			spriteName = "item_pickaxe";
			break;
		case EItemType.InGame_RemoveAreas:
			spriteName = "item_super_pickaxe";
			break;
		case EItemType.InGame_Shuffle:
			spriteName = "item_tornado";
			break;
		case EItemType.InGame_BombShuffle:
			spriteName = "item_super_tornado";
			break;	
		}
					
		return spriteName;
	}
	
	public void setItemType(EItemType _type)
	{
		mItemData = GameDataManager.Instance.getItemData(_type);
		// On a failed lookup the method returns early, so the icon, count and buyComponent keep
		// their previous state.
		if (mItemData == null) {
			CGLog.Error("CANNOT FIND ITEM " + _type);
			return;
		}
		
		string spriteName = ItemButton.itemIconSrc(_type);
		
		// A null name keeps the previous icon, yet buyComponent below still receives the null
		// image source.
		if (spriteName != null) {
			iconSprite.spriteName = spriteName;
		}
		
		resetCountLabel();
		
		// buyComponent is used without a null check here, unlike in OnClick.
		buyComponent.setItemData(mItemData);
		buyComponent.itemImageSrc = spriteName;
		
		isEmptyItem = false;
	}

	public void setIndex(int _index)
	{
		index = _index;
		
		// Background names are one-based: index 0 gives "item_back_1", index 2 gives
		// "item_back_3".
		string src = "item_back_" + (index+1).ToString();
		iconBGSprite.spriteName = src;
	}
	
	public void setEmptyItem()
	{
		countLabel.text = string.Empty;
		countBG.alpha = 0;
		
		plusSprite.alpha = 0;
		iconSprite.alpha = 0;
		
		iconBGSprite.spriteName = bossPrefix + "item_locked";
		
		IsChecked = false;
		isEmptyItem = true;
		// Counts as unlocked without calling setIndex, so OnClick gets past its lock check and
		// reaches the empty-slot buy branch.
		mIsUnlocked = true;
	}
	
	private void resetCountLabel()
	{
		itemCount = UserDataManager.Instance.getItemCount(mItemData.itemType);
		
		CGLog.Normal("ITEMCOUNT: " + itemCount);
		
		UIButtonAnimationSH butAni = gameObject.GetComponent<UIButtonAnimationSH>();
		
		// With items owned, UIButtonAnimationSH gets autoPressTime 1.6 and pushingTime 0.06 and
		// autoPress runs; with none, autoPressTime is set to 0.
		if (itemCount > 0) {
			countLabel.text = itemCount.ToString();
			
			countBG.alpha = 1.0f;
			plusSprite.alpha = 0;
			
			if (butAni != null) {
				butAni.autoPressTime = 1.6f;
				butAni.pushingTime = 0.06f;
				butAni.autoPress();
			}
		}
		else {
			countLabel.text = string.Empty;
			
			countBG.alpha = 0;
			plusSprite.alpha = 1.0f;
			
			// Only the marker is cleared here; the status stored in GameManager is not changed.
			if (plateUIType == EItemSideUIType.MapItem) {
				IsChecked = false;
			}
			
			if (butAni != null) {
				butAni.autoPressTime = 0;
			}
		}
		
		/*
			인게임의 경우 아이템 버튼을 눌렀을 때 체크하지 않고 바로 사용하는 것처럼 처리한다.
			따라서 아이템의 개수가 변할 때마다 우하단(체크여부) 표시를 비활성화한다.
			나머지 표시 여부(+, 개수 표시 등)는 다른 포인트에서 해결.
		*/
		if (plateUIType == EItemSideUIType.GameItem) {
			IsChecked = false;
		}
	}
	
	public void giveOneWhenUnlocked()
	{
		// buyComponentOkButtonClicked re-reads the count, which overwrites this value.
		itemCount = UserDataManager.Instance.getItemCount(mItemData.itemType);
		
		if (UserDataManager.Instance.buyItem(mItemData.itemType, true)) {
			// Clearing first means the OnClick inside buyComponentOkButtonClicked flips a map slot
			// back to checked and records Stocked, provided the new count is above 0 and the slot
			// is unlocked and not empty.
			IsChecked = false;
			buyComponentOkButtonClicked();
		}
		else {
			CGLog.Warning("CANNOT GIVE ONE");
		}
		
	}
	
	private void buyComponentOkButtonClicked()
	{
		// 아이템을 사용함. 개수 갱신
		countLabelAnimation();
		// Runs after the label tween starts so the label shows the new count while it scales.
		resetCountLabel();
		
		if (plateUIType == EItemSideUIType.MapItem) {
			// itemUI에 체크부분 갱신
			OnClick();
		}
		
		// 모바일 아이템을 내부 재화로 구입했을 때 게임 팝업.
		// TileManager Instance not found뜨는 버그 해결
		TileManager tMG = TileManager.Instance;
		if(tMG != null) {
			tMG.clickedButton = this;
		}
		
		// Grows to 1.3 over 0.15 s; buttonAnimationEnded is found by its name string, so renaming
		// that method stops the scale-back.
		TweenScale buttonScale = TweenScale.Begin(gameObject, 0.15f, new Vector3(1.3f, 1.3f, 1));
		buttonScale.method = UITweener.Method.EaseOut;
		
		buttonScale.callWhenFinished = "buttonAnimationEnded";
		buttonScale.eventReceiver = gameObject;
	}
	
	private void buttonAnimationEnded()
	{
		TweenScale scale = TweenScale.Begin(gameObject, 0.15f, Vector3.one);
		scale.method = UITweener.Method.EaseOut;
	}
	
	private void countLabelAnimation()
	{
		TweenScale scale = TweenScale.Begin(countLabel.gameObject, 0.15f, new Vector3(1.2f, 1.2f, 1));
		scale.method = UITweener.Method.EaseOut;

		// Same pattern: countLabelAniEnded is called by name to shrink the label back to normal.
		scale.callWhenFinished = "countLabelAniEnded";
		scale.eventReceiver = gameObject;
	}
	
	private void countLabelAniEnded()
	{
		TweenScale scale = TweenScale.Begin(countLabel.gameObject, 0.15f, Vector3.one);
		scale.method = UITweener.Method.EaseIn;
	}
	
	void OnClick()
	{
		// Plays before the lock check, so locked buttons still make the sound.
		SoundManager.playItemSelectSound();
		
		if (mIsUnlocked == false) {
			return;
		}
		
		
		if (isEmptyItem && CanButtonClickedInGameScene) {
			//show component to buy
			if(buyComponent != null) {
				// Each click flips visibility, and the panel is activated and filled only when it
				// becomes visible.
				buyComponent.visible = !buyComponent.visible;
				if(buyComponent.visible) {
					buyComponent.gameObject.SetActive(true);
					buyComponent.setEmptyItem();
					buyComponent.messageReceiver = gameObject;
				}
			}
			
		}
		else if (itemCount > 0) {
			//only on/off
			if (plateUIType == EItemSideUIType.MapItem) {
				IsChecked = !IsChecked;
				if (IsChecked) {
					GameManager.Instance.setItemTypeNStatus(mItemData.itemType, EItemStatus.Stocked);
				}
				else {
					GameManager.Instance.setItemTypeNStatus(mItemData.itemType, EItemStatus.NotThere);
				}
			}
			else if (CanButtonClickedInGameScene) {
				// Consumes the item at once: marks it Stocked, readies it, takes one from the
				// user's stock, then refreshes the count (which for in-game plates also clears the
				// check).
				Debug.LogWarning("ItemButtonClicked!!!");
                
                GameManager.Instance.setItemTypeNStatus(mItemData.itemType, EItemStatus.Stocked);
				GameManager.Instance.readyItem(mItemData.itemType);
				
				UserDataManager.Instance.useItem(mItemData.itemType);
				
				resetCountLabel();
			}
		}
		else if (CanButtonClickedInGameScene && buyComponent!=null) {
			// Nothing owned: toggles the buy panel for this item and passes the current icon name
			// as its image.
			buyComponent.visible = !buyComponent.visible;
			if (buyComponent.visible) {
				buyComponent.gameObject.SetActive(true);
				buyComponent.setItemData(mItemData);
				buyComponent.itemImageSrc = iconSprite.spriteName;
				buyComponent.messageReceiver = gameObject;
			}
		}
	}
	
    /// <summary>
    /// Tint applied to the icon while the slot is locked.
    /// </summary>
    public Color disableColor;
    
	//인게임에서 쓰나요?
	private bool CanButtonClickedInGameScene 
	{
		get
		{
			// Non-game plates can always be clicked; game plates only pass both GameManager checks
			// below.
			if (plateUIType != EItemSideUIType.GameItem) {
				return true;
			}
			
			//인게임 아이템이면서
			
			//게임이 멈춰있는 상태에서만 가능합니다
			if (GameManager.Instance.gameStatus != EGameStatus.Stopped) {
				return false;
			}
			
			//게임이 엔딩 상태가 아닐때 뿐 입니다.
			if (GameManager.Instance.endingStatus != EGameEndingStatus.NotEnded) {
				return false;
			}
			
			return true;
		}
	}
}
