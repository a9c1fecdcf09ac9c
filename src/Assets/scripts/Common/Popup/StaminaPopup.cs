/*
 * Shows how long until the next heart and sells a stamina refill. initPopup picks a full or
 * not-full layout, and while hearts are short Update counts down. The first buy tap asks the IAP
 * helper for product info, which comes back through requestComplete or requestFailed. Once a price
 * has arrived, a second tap starts the purchase, which reports through purchaseComplete or
 * purchaseFailed. The listener is cancelled when the popup is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaminaPopup : PopupNormalBig, IIAPHelperListener {
	public UISprite bg;
	public UIButton backButton;
	public UIButton buyButton;
	
	public LoadingObject loadingObject;
	
	public UISprite heartFullSprite;
	public UILabel timerLabel;
	public UILabel titleLabel;
	public GameObject timerObject;
	
	private int prevSecond;
	private IAPHelper helper;
	private string startString;
	private string skuKey;
	
	public UILabel buyButtonLabel;
	public UILabel priceLabel;
	public GameObject buyButtonObject;
	
	private bool willBuy;
	private bool timeTicking;

	/// <summary>
	/// Builds the popup from its prefab path.
	/// </summary>
	public static StaminaPopup MakeStaminaPopup() {
		return PopupBase.MakePopupStatic<StaminaPopup>("Prefab/Common/StaminaPopup");
	}
	
	protected override void initPopup ()
	{
		base.initPopup ();
		
		helper = IAPHelper.GetHelper;
		skuKey = "item.refill.stamina";
		willBuy = false;
		startString = Localization.Get("stamina_buy");
		
		// The layout is chosen once when the popup opens; Update never rechecks the hearts, so the
		// popup keeps this mode while it stays open.
		timeTicking = UserDataManager.Instance.currentHeart < UserDataManager.Instance.maxHeart;
		
		if(!timeTicking) {
			timerLabel.text = "FULL!";
			titleLabel.text = Localization.Get("stamina_full");
			
			priceLabel.text = Localization.Get("stamina_desc_full");
			buyButtonObject.gameObject.SetActive(false);
			timerObject.gameObject.SetActive(false);
			heartFullSprite.gameObject.SetActive(true);
		}
		else {
			buyButtonObject.gameObject.SetActive(true);
			timerObject.gameObject.SetActive(true);
			heartFullSprite.gameObject.SetActive(false);
			if(UserDataManager.Instance.currentHeart < UserDataManager.Instance.maxHeart)  {
				titleLabel.text = Localization.Get("stamina_more");
			}
			else {
				titleLabel.text = Localization.Get("stamina_out");	
			}
			
			priceLabel.text = Localization.Get("stamina_buy");
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!timeTicking) {
			timerLabel.text = "FULL!";
			return;
		}
		UserDataManager userData = UserDataManager.Instance;
		// Remaining seconds are charge time minus elapsed time, truncated; 300 − 120.4 gives 179.
		int currentSecond = (int)(userData.heartChargeTime - userData.seconds);
		// The label is rebuilt only when the whole-second value changes.
		if(prevSecond != currentSecond) {
			string time = Utility.SecondString(currentSecond);
			timerLabel.text = time;
		}
		prevSecond = currentSecond;
		
	}
	
	void OnDestroy() {
		if(helper != null)  helper.cancelListener();
	}
	
	public void requestComplete(List<IAPItem> _itemList) {
		if(_itemList != null && _itemList.Count >= 1) {
			foreach(IAPItem item in _itemList) {
				// Each item matching the refill SKU shows its price and enables buying. A
				// non-empty list with no match leaves the loading indicator showing.
				if(item.sku.Equals(skuKey)) {
					loadingObject.gameObject.SetActive(false);
					buyButtonLabel.gameObject.SetActive(true);
					priceLabel.text = item.price;
					willBuy = true;
				}
			}
		}
		else {
			// A null or empty list counts as a failure.
			requestFailed();
		}
	}
	
	public void requestFailed() {
		priceLabel.text = startString;
		willBuy = false;
		loadingObject.gameObject.SetActive(false);
		buyButtonLabel.gameObject.SetActive(true);
	}
	
	public void purchaseComplete(string _sku) {
		SoundManager.playCoinSound();
		if(Utility.ANDROID_AMAZON) {
			UserDataManager.Instance.refillHeart();	//amazon case not alert complete message
		}
		
		// In the map scene the map hides the popup; anywhere else the popup moves itself out.
		MapSceneManager map = Object.FindObjectOfType(typeof(MapSceneManager)) as MapSceneManager;
		if(map != null) {
			map.setEnergyPopupVisible(false);
		}
		else {
			moveOut(true);
		}
		
		//Buy stamina event log save
		int currentNodeNo = GameDataManager.Instance.maxReachedIndex;
		// The event records the furthest node index reached.
		EventLogManager.sharedManager.saveEvent(EEventType.BuyStamina, currentNodeNo.ToString(), 1);
		FlurryLogManager.sharedManager.logStaminaRefillEvent();
		FiveRocksUnity.FiveRocks.TrackEvent("ITEM", "BUY", EEventType.BuyStamina.ToString(), currentNodeNo.ToString(), 1);
	}
	
	public void purchaseFailed() {
		priceLabel.text = startString;
		willBuy = false;
		loadingObject.gameObject.SetActive(false);
		buyButtonLabel.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Uses the same close path as a completed purchase.
	/// </summary>
	void energyCancel() {
		MapSceneManager map = Object.FindObjectOfType(typeof(MapSceneManager)) as MapSceneManager;
		if(map != null) {
			map.setEnergyPopupVisible(false);
		}
		else {
			moveOut(true);
		}
	}
	
	void energyBuy() {
		// willBuy becomes true only in requestComplete, so the first tap fetches the price.
		// Failures reset it, so the next tap requests the price again.
		if(!willBuy) {
			helper.request(skuKey, this);
			priceLabel.text = Localization.Get("loading");
			loadingObject.gameObject.SetActive(true);
			buyButtonLabel.gameObject.SetActive(false);
		}
		else {
			helper.purchase(skuKey, this);
			loadingObject.gameObject.SetActive(true);
			buyButtonLabel.gameObject.SetActive(false);
		}
	}
	
}
