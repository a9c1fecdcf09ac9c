/*
 * Runs the item purchase popup. setItemData fills the labels, and for in-app items it asks
 * IAPHelper for the store price, which arrives later in requestComplete or requestFailed. Items
 * with an activation time count down in Update and become free when the countdown reaches zero.
 * The OK button needs two presses: the first shows a buy prompt, and the second buys through the
 * store or with coins through UserDataManager, or opens a gem popup when the coin purchase is
 * refused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FiveRocksUnity;

/// <summary>
/// 「BUY ITEM」음 UI 팝업을 제어하고 게이팅으로 IAP를 발생시킴
/// 
/// </summary>
public class ItemBuyComponent : MonoBehaviour, IIAPHelperListener
{	
	public UILabel nameLabel;
	public UILabel descLabel;
	public UILabel priceLabel;
	public LoadingObject loadingObject;
	
	public GameObject messageReceiver;
	
	private GemBuyPopup gemPopup;
	
	public UISprite itemSprite;
	
	private ItemMetaData itemData; 
	
	private Vector3 originPosition;
	private Vector3 hidePosition;
	
	private float timer;
	private float itemWillActivateTime;
	
	private bool willBuy;
	
	private IAPHelper helper;
	
	void Awake() 
	{
		// The position on wake counts as shown; visible compares against it exactly, so any other
		// position reads as hidden.
		originPosition = gameObject.transform.localPosition;
		hidePosition = originPosition + new Vector3(0, 1500, 0);
		
		visible = false;
		// -1 means no countdown; Update advances the timer only while this is 0 or more.
		itemWillActivateTime = -1;
	}
	
	
	public bool visible {
		get {
			if (gameObject.transform.localPosition == originPosition) {
				return true;
			}
			else {
				return false;
			}
		}
		set {
			Vector3 pos 
				= value ? originPosition : hidePosition;
			gameObject.transform.localPosition = pos;
		}
	}
	
	public void setEmptyItem()
	{
		loadingObject.gameObject.SetActive(false);
		priceLabel.gameObject.SetActive(true);
		
		itemWillActivateTime = -1;
		
		priceLabel.text = Localization.Get("okay");
		nameLabel.text = Localization.Get("oops");
		descLabel.text = Utility.lineChangeConvertedString(Localization.Get("unlock_more"));
		
		// Zero alpha marks the empty state, which okButtonClicked checks so that it only closes
		// the popup.
		itemSprite.alpha = 0;
	}
	
	public void setItemData(ItemMetaData _data) 
	{
		// Resets the two-press confirmation so each newly shown item needs a first press again.
		willBuy = false;
		
		timer = 0;
		itemData = _data;
		
		string priceStr = string.Empty;
		
		if (_data.IAPItem) {
			helper = IAPHelper.GetHelper;
			priceStr = "Loading...";
			
			helper.request(itemData.inAppPurchaseSKUID, (IIAPHelperListener) this);
			
			loadingObject.gameObject.SetActive(true);
			priceLabel.gameObject.SetActive(false);
		}
		else {
			loadingObject.gameObject.SetActive(false);
			priceLabel.gameObject.SetActive(true);
			
			priceStr = _data.price.ToString();
		}
		
		if (_data.itemActivateTime <= 0) {
			descLabel.text = Utility.lineChangeConvertedString(Localization.Get(_data.description));
			
			itemWillActivateTime = -1;
		}
		else {
			int restSec = 
				UserDataManager.Instance.itemTimeAfterLastFreeUse(_data.itemType);
			
			if (restSec == 0) {
				itemWillActivateTime = 0;
			}
			else {
				// Seconds until the free use. For example, itemActivateTime 30 gives 1800; with
				// restSec 600 the result is 1200. Negative results are clamped to 0 below.
				itemWillActivateTime = _data.itemActivateTime * 60 - restSec;
			}
			
			if (itemWillActivateTime < 0) itemWillActivateTime = 0;
		}

		priceLabel.text = isFreeItem ? 
			"FREE!" : priceStr;
		
		string nameStr = Localization.Get(_data.name);
		nameLabel.text = nameStr;

		// This overwrites the description; while a countdown runs, Update replaces it every frame.
		descLabel.text =
		Utility.lineChangeConvertedString(Localization.Get(_data.description));
	}
	
	void OnDestroy() 
	{
		if (helper != null) {
			helper.cancelListener();
		}
	}
	
	public void requestComplete(List<IAPItem> _itemList)
	{
		if (_itemList != null && _itemList.Count >= 1) {
			foreach (IAPItem item in _itemList) {
				// Only the product whose SKU matches the current item sets the price; if none
				// matches, the loading indicator stays on.
				if (item.sku.Equals(itemData.inAppPurchaseSKUID)) {
					loadingObject.gameObject.SetActive(false);
					priceLabel.gameObject.SetActive(true);
					
					priceLabel.text = item.price;
					
					break;
				}
			}
		}
	}
	
	public void requestFailed() {
		loadingObject.gameObject.SetActive(false);
		priceLabel.gameObject.SetActive(true);
		
		priceLabel.text = "RELOAD";
	}
	
	public void purchaseComplete(string _sku){
		// CONSUME
		
		SoundManager.playCoinSound();
		// The store path notifies messageReceiver directly and records the purchase with the free
		// flag false.
		visible = false;
		
		UserDataManager.Instance.buyItem(
			itemData.itemType, false);
		
		if (messageReceiver != null) {
			messageReceiver.SendMessage("buyComponentOkButtonClicked");
		}
		
		AGAchievementManager.sharedManager.addValue(EAchievementType.BuyInAppItem, 1);
	}
	
	public void purchaseFailed(){
		loadingObject.gameObject.SetActive(false);
		priceLabel.gameObject.SetActive(true);
		
		willBuy = false;
		priceLabel.text = "RELOAD";
	}

	public string itemImageSrc {
		set {
			if (value != null) {
				itemSprite.alpha = 1.0f;
				itemSprite.spriteName = value;
			}
		}
	}
	
	private string descLabelTextTimer {
		get {
			string str = string.Empty;
			if (isFreeItem) {
				str = Utility.lineChangeConvertedString(Localization.Get(itemData.description));
			}
			else {
				str = Utility.lineChangeConvertedString(Localization.Get(itemData.description)) + "\n";
				int restSec = restSecond;
				// Example: restSecond 3725 gives hour 1, min 2, sec 5, shown as "1:2:05 left.";
				// minutes are not zero-padded.
				int hour = restSec / 3600;
				
				restSec -= hour * 3600;
				
				int min = restSec / 60;
				restSec -= min * 60;
				int sec = restSec;
				
				if (hour > 0) {
					str += hour.ToString() + ":";
				}
				
				str += min.ToString() + ":" + sec.ToString("D2") + " left.";
			}
			
			return str;
		}
	}
	
	void Update()
	{
		if (itemWillActivateTime >= 0) {
			timer += Time.deltaTime;
			
			descLabel.text =
			descLabelTextTimer;
		}
	}
	
	private int restSecond {
		get {
			// The cast truncates, so 0.7 seconds left becomes 0 and the item already counts as
			// free.
			return (int) (itemWillActivateTime - timer);
		}
	}
	
	private bool isFreeItem {
		get {
			if (itemData == null) {
				return false;
			}
			if (itemData.itemActivateTime <= 0) {
				return false;
			}
			// An item is free only if it has an activation time and its countdown is at or below
			// zero.
			if (restSecond > 0) {
				return false;
			}
			
			return true;
		}
	}
	
	private void okButtonClicked()
	{
		if (itemSprite.alpha == 0) {
			// EMPTY
			cancelButtonClicked();
			return;
		}
		
		
		// The first press only turns the price label into a buy prompt.
		if (willBuy == false) {
			loadingObject.gameObject.SetActive(false);
			priceLabel.gameObject.SetActive(true);
			
			willBuy = true;
			
			priceLabel.text = Localization.Get("buy_item");
			
			return;
		}
		
		
		// Read once, so buyItem and saveFreeUseTime see the same free state.
		bool useFreeItemUse = isFreeItem;
		
		if (itemData.IAPItem) {
			// If the store list is not loaded, this press only repeats the request, and a further
			// press is needed to buy.
			if (helper.iapLoaded == false) {
				helper.request(
					itemData.inAppPurchaseSKUID, (IIAPHelperListener) this);
				
				loadingObject.gameObject.SetActive(true);
				priceLabel.gameObject.SetActive(false);
			}
			else {
				helper.purchase(
					itemData.inAppPurchaseSKUID, this);
				
				loadingObject.gameObject.SetActive(true);
				priceLabel.gameObject.SetActive(false);
			}
		}
		else {
			
			if (UserDataManager.Instance.buyItem(
				itemData.itemType, useFreeItemUse)) {
				
				SoundManager.playCoinSound();
				
				visible = false;
				
				if (itemData.itemActivateTime > 0 && useFreeItemUse) {
					UserDataManager.Instance.saveFreeUseTime(itemData.itemType);
				}
				
				string buyCompletedStr = Localization.Get("purchase_completed");
				BuyCompleteManager.instance.showPopup(buyCompletedStr, gameObject);
			}
			else {
				// A refused purchase toggles the gem popup: the first refusal opens and logs it,
				// and a refusal while it exists destroys it.
				if (gemPopup == null) {
					gemPopup = GemBuyPopup.MakeGemPopup();
					
					// No gem popup was made, so nothing is logged and gemPopup stays null for the
					// next try.
					if (gemPopup == null) {
						// pending or cannot use iap
						return;
					}

					EventLogManager.sharedManager.saveEvent(EEventType.GemPopupAppearAtItem, 
						Utility.mapIDForLog(itemData.itemType).ToString(), 1);
					
					int tempIdx = GameDataManager.Instance.maxReachedIndex;
					FiveRocks.TrackEvent ("COIN", "CoinBuyPopup", tempIdx.ToString ());
				}
				else {
					Destroy(gemPopup.gameObject);
					gemPopup = null;
				}
				
				return;
			}
		}
	}


	void buyCompleteManagerEnded()
	{
		//NEEDED
		if (messageReceiver != null) {
			// Sends the same message that purchaseComplete sends after a store purchase.
			messageReceiver.SendMessage("buyComponentOkButtonClicked");
		}
	}
	
	public void cancelButtonClicked() 
	{
		visible = false;
	}
}
