/*
 * Runs one gem-pack button in the purchase popup. setGemData puts it in a loading state, and
 * setIapLoaded or setIapInEditorLoaded then reveals the price. A click must be confirmed before
 * the purchase goes to the IAP helper, with this button as listener. A completed purchase awards
 * coins, sends popupBought to the receiver and logs the buy. A failed purchase puts the button
 * back to RELOAD.
 */
using UnityEngine;
using System.Collections.Generic;

public class GemButton : MonoBehaviour , IIAPHelperListener {

	public UILabel priceLabel;
	public UILabel amountLabel;
	public LoadingObject loadingObject;
	public UISprite	spriteHot;


	/// <summary>
	/// True after the first click, so the next click starts the purchase. setGemData and
	/// cancelButtonClicked reset it.
	/// </summary>
	bool willBeBuy;
	ItemGemData gemData;

	/// <summary>
	/// Receives popupBought after a purchase, so it must be set before purchaseComplete runs.
	/// </summary>
	GameObject 	mMessageReceiver;
	IAPHelper helper;
	
	public GameObject	messageReceiver{
		set{
			mMessageReceiver = value;
		}
	}

	string skuKey;

	private void Awake(){
		helper = IAPHelper.GetHelper;

	}

	public void setGemData(ItemGemData _data){
		willBeBuy = false;

		priceLabel.text = "Loading..";
		loadingObject.gameObject.SetActive(true);
		priceLabel.gameObject.SetActive(false);

		skuKey = _data.inAppPurchaseProductSKUID; 
		gemData = _data;

		if(_data.hot){
			spriteHot.gameObject.SetActive(true);
		}else{
			spriteHot.gameObject.SetActive(false);
		}

		
	}

	



	void Start(){
		
		// Without this, Buttongategory sprites make unnormal depth value. :)
		Invoke ("setGemString", 0.06f);
	}

	/// <summary>
	/// Puts the coin count in front of the label's existing text, so 100 and "Gems" give "100
	/// Gems". It is skipped when no data was set.
	/// </summary>
	void setGemString(){
		if(gemData != null)
			amountLabel.text = gemData.coin + " " + amountLabel.text;
		
		
	}

	public void setIapInEditorLoaded (){

		priceLabel.text = gemData.id + " FREE";

		loadingObject.gameObject.SetActive(false);
		priceLabel.gameObject.SetActive(true);


	}

	public void setIapLoaded(IAPItem _item){

		// An item for another product is ignored, and the loading indicator stays up.
		if(skuKey != _item.sku)
		{
			CGLog.Error("SKU IS NOT MATCHED. Stored:" + skuKey + " / Loaded:" + _item.sku);
			return;
		}

		loadingObject.gameObject.SetActive(false);
		priceLabel.gameObject.SetActive(true);


		priceLabel.text = _item.price;

	}

	// IIAPHelperListener
	public void requestComplete(List<IAPItem> _itemList){

	}
	public void requestFailed(){

		
	}
	public void purchaseComplete(string _sku){

		SoundManager.playCoinSound();

		// Only Amazon and Google Play builds show a coin animation; any other build goes straight
		// to the message.
		if(Utility.ANDROID_AMAZON){
			MoneyAniManager.instance.addCoinWithAnimation(Vector3.zero, gemData.coin, true);
		}else if(Utility.ANDROID_GOOGLE_PLAY){
			MoneyAniManager.instance.showCoinAnimation(Vector3.zero, gemData.coin);
		}
		

		mMessageReceiver.SendMessage("popupBought");

		EventLogManager.sharedManager.saveEvent(EEventType.BuyCoin, gemData.coin.ToString(), GameDataManager.Instance.maxReachedIndex.ToString());
		FlurryLogManager.sharedManager.logCoinBuyEvent(gemData.coin);
		AGAchievementManager.sharedManager.addValue(EAchievementType.BuyCoin, 1);

		var label = EEventType.BuyCoin.ToString() + "-" + gemData.coin.ToString();
		FiveRocksUnity.FiveRocks.TrackEvent(
				"ITEM",
				"BUY",
				label,
				GameDataManager.Instance.maxReachedIndex.ToString(),
				1);
	}
	public void purchaseFailed(){
		cancelButtonClicked();
	}

	void buyButtonClicked(){

		// The first click only swaps the label to the localized buy prompt. The purchase starts on
		// the second click.
		if(willBeBuy == false)
		{
			loadingObject.gameObject.SetActive(false);
			priceLabel.gameObject.SetActive(true);
			willBeBuy = true;
			priceLabel.text = Localization.Get("buy_item");
			return;
		}

		helper.purchase(skuKey, this);

		loadingObject.gameObject.SetActive(true);
		priceLabel.gameObject.SetActive(false);

	}

	void cancelButtonClicked(){

		loadingObject.gameObject.SetActive(false);
		priceLabel.gameObject.SetActive(true);

		willBeBuy = false;
		priceLabel.text = "RELOAD";

	}
	

}
