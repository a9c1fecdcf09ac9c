/*
 * Wraps in-app purchasing for two Android stores, Google Play and Amazon, behind one listener
 * interface; Utility flags choose the store at runtime. Awake subscribes to the active store's
 * events. request loads product details and purchase starts a buy, and each call replaces the
 * single stored listener that later callbacks report to. Loaded products are merged into
 * allItemList by SKU, and the purchase handlers search that list for price data. On Google Play a
 * purchase is consumed before it is reported, and the consume handler also credits coins or
 * refills hearts.
 */
using UnityEngine;
using System.Collections.Generic;
using UnionAssets.FLE;

/// <summary>
/// Receives the outcome of the most recent request or purchase; only one listener is held at a
/// time.
/// </summary>
public interface IIAPHelperListener
{
	void requestComplete(List<IAPItem> _list);
	void requestFailed();
	
	void purchaseComplete(string _sku);
	void purchaseFailed();
}

public class IAPHelper : MonoBehaviour {
	/// <summary>
	/// Shared by both stores' handlers and by the static Google handlers through GetHelper; request
	/// and purchase overwrite it.
	/// </summary>
	private IIAPHelperListener mListener;
	private bool mIAPLoaded = false;
	public IIAPHelperListener listener { set { mListener = value; } }
	
	public bool iapLoaded { get { return mIAPLoaded; } set {mIAPLoaded = value; } }
	
	/// <summary>
	/// Accumulates items across requests with one entry per SKU. The first entry seen is kept, so a
	/// later load does not update its price.
	/// </summary>
	public List<IAPItem> allItemList;
	
	private static IAPHelper singleton = null;
	/// <summary>
	/// Caches the first IAPHelper found in the scene. If none exists it logs and returns null,
	/// which the static Google handlers would then dereference.
	/// </summary>
	public static IAPHelper GetHelper { get {
		if(singleton == null)
		{
			singleton = FindObjectOfType(typeof(IAPHelper)) as IAPHelper;
			if(singleton == null)
			{
				CGLog.Error("CANNOT FIND IAPHELPER");
			}
		}
		return singleton;
	} }
	
	void Awake () {
		if(Utility.ANDROID_GOOGLE_PLAY)
		{
			AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnAndroidInAppBillingConnected);
			AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnAndroidInAppProductPurchased);
			AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnAndroidInAppProductConsumed);
		}
		else if(Utility.ANDROID_AMAZON)
		{
			AmazonIAPManager.itemDataRequestFinishedEvent += iapManagerRequestComplete;
			AmazonIAPManager.itemDataRequestFailedEvent += iapManagerRequestFailed;
			AmazonIAPManager.purchaseSuccessfulEvent += iapManagerBuyComplete;
			AmazonIAPManager.purchaseFailedEvent += iapManagerBuyFailed;
		}
		
		allItemList = new List<IAPItem>();
	}
	
	public void request(string _skuKey, IIAPHelperListener _listener)
	{
		request(new string[]{_skuKey}, _listener);
	}
	
	/// <summary>
	/// On Google Play the store is reset and refilled with these SKUs, and results arrive through
	/// OnAndroidInAppBillingConnected and then OnAndroidInAppRetrieveProductsFinished. On Amazon
	/// they arrive through iapManagerRequestComplete or iapManagerRequestFailed.
	/// </summary>
	public void request(string[] _skuArray, IIAPHelperListener _listener)
	{
		mListener = _listener;
		if(Utility.ANDROID_GOOGLE_PLAY)
		{
			// Stays false until a product retrieval succeeds.
			mIAPLoaded = false;
			AndroidInAppPurchaseManager.instance.resetStore();
			for(int i = 0; i < _skuArray.Length; ++i)
			{
				AndroidInAppPurchaseManager.instance.addProduct(_skuArray[i]);
			}
			AndroidInAppPurchaseManager.instance.loadStore();
		}
		else if(Utility.ANDROID_AMAZON)
		{
			AmazonIAP.initiateItemDataRequest(_skuArray);
		}
	}
	
	/// <summary>
	/// Amazon items carry no numeric price or currency, so priceValue is 0 and currencyCode is
	/// empty; iapManagerBuyComplete derives both from the price text instead. Unavailable SKUs are
	/// ignored, and the listener gets only this response's items.
	/// </summary>
	private void iapManagerRequestComplete(List<string> _unavailableSKUs, List<AmazonItem> _itemList) 
	{
		mIAPLoaded = true;
		List<IAPItem> list = new List<IAPItem>();
		foreach (AmazonItem item in _itemList) 
		{
			IAPItem newItem = new IAPItem(item.description, item.price, item.sku, item.title, 0f, string.Empty);
			list.Add(newItem);
			bool exist = false;
			foreach(IAPItem _item in allItemList)
			{
				if(_item.sku == item.sku)
				{
					exist = true;
					break;
				}
			}
			if(!exist)
			{
				allItemList.Add(newItem);
			}
		}
		
		if (mListener != null)
		{
			mListener.requestComplete(list);
		}
	}
	
	private void iapManagerRequestFailed() 
	{
		CGLog.Warning("IAP REQUEST FAILED");
		
		if (mListener != null)
		{
			mListener.requestFailed();
		}
	}
	
	public void purchase( string _skuKey, IIAPHelperListener _listener )
	{
		mListener = _listener;
		if(Utility.ANDROID_GOOGLE_PLAY)
		{
			AndroidInAppPurchaseManager.instance.purchase(_skuKey);
		}		
		else if(Utility.ANDROID_AMAZON)
		{
			AmazonIAP.initiatePurchaseRequest(_skuKey);
		}
	}
	
	/// <summary>
	/// Looks up the bought SKU's price text in allItemList. If the SKU is absent the price stays
	/// empty, so the purchase is tracked with 0 and no IAP event is saved.
	/// </summary>
	private void iapManagerBuyComplete(AmazonReceipt _receipt) 
	{
		AmazonIAP.Log("RECEIPT INFO: " + _receipt.ToString());
		string sku = _receipt.sku;
		string price = string.Empty;
		
		foreach(IAPItem _item in allItemList)
		{
			if(_item.sku == sku)
			{
				price = _item.price;
				
				break;
			}
		}
		
		string priceStr = price;
		string unitStr = string.Empty;
		double priceVal = 0d;
		// Moves leading characters into unitStr until the rest parses. For example, "$0.99" fails,
		// "$" moves over, and "0.99" parses to 0.99. A price that never parses, including an empty
		// one, stops at one character or none and leaves priceVal at 0.
		while(! double.TryParse (priceStr, out priceVal))
		{
			if(priceStr.Length <= 1)
			{
				break;
			}
			unitStr += priceStr.Substring(0, 1);
			priceStr = priceStr.Substring(1);
		}
		
		unitStr = unitStr.Replace(" ", string.Empty);
		
		string currencyCode = "USD";
		// A recognised unit sets the code. Any other unit, or a one-character remainder such as
		// the "5" left from "£5", keeps USD.
		if(priceStr.Length > 1)
		{
			switch(unitStr)
			{
			case "$":
				currencyCode = "USD";
				break;
			case "￥":
				currencyCode = "JPY";
				break;
			case "£":
				currencyCode = "GBP";
				break;
			case "€":
			case "EUR":
				currencyCode = "EUR";
				break;
			case "CDN$":
				currencyCode = "CAD";
				break;
			}
		}
		
		FiveRocksUnity.FiveRocks.TrackPurchase(sku, currencyCode, priceVal, null);
		
		if(!price.Equals(string.Empty))
		{		
			EventLogManager.sharedManager.saveIAPEvent(sku, price, 1);
		}
		
		if (mListener != null)
		{
			mListener.purchaseComplete(sku);
		}
	}
	
	private void iapManagerBuyFailed(string _error) 
	{
		AmazonIAP.LogWarning("ERROR: " + _error);
		
		if (mListener != null)
		{
			mListener.purchaseFailed();
		}
	}
	
	/// <summary>
	/// First step of a Google purchase: the product is consumed, and the buyer is only reported
	/// when on_product_consumed succeeds.
	/// </summary>
	private void OnAndroidInAppProcessingPurchasedProduct(GooglePurchaseTemplate purchase) 
	{
		AndroidInAppPurchaseManager.instance.consume(purchase.SKU);
	}
	
	/// <summary>
	/// Reports and rewards a consumed Google purchase. Price, numeric value and currency come from
	/// the retrieved item list, and the listener is told before the reward is applied.
	/// </summary>
	private void OnAndroidInAppProcessingConsumeProduct(GooglePurchaseTemplate purchase) 
	{
		string sku = purchase.SKU;
		string price = string.Empty;
		float priceValue = 0f;
		string currencyCode = string.Empty; 
		
		foreach(IAPItem _item in allItemList)
		{
			if(_item.sku == sku)
			{
				price = _item.price;
				priceValue = _item.priceValue;
				currencyCode = _item.currencyCode;
				
				break;
			}
		}
		
		FiveRocksUnity.FiveRocks.TrackPurchase(sku, currencyCode, priceValue, null);
		
		if(!price.Equals(string.Empty))
		{		
			EventLogManager.sharedManager.saveIAPEvent(sku, priceValue.ToString(), 1);
		}
		
		if (mListener != null)
		{
			mListener.purchaseComplete(sku);
		}
		
		// Credits the coins of the first gem entry whose SKU matches; SKUs without a gem entry add
		// nothing.
		List<ItemGemData> list = GameDataManager.Instance.allGemData;
		foreach(ItemGemData _data in list)
		{
			if(_data.inAppPurchaseProductSKUID.Equals(sku))
			{
				UserDataManager.Instance.addMoney(_data.coin);
				break;
			}
		}
		
		
		// Compared with Equals, so only this exact SKU refills hearts.
		string productSKUIDPrefix = "item.refill.stamina";
		if(sku.Equals(productSKUIDPrefix))
		{
			UserDataManager.Instance.refillHeart();
		}
		
		
	}
	
	/// <summary>
	/// A failed purchase reaches the listener as purchaseFailed. A successful one is not reported
	/// until it has been consumed.
	/// </summary>
	private void OnAndroidInAppProductPurchased(CEvent e) 
	{
		BillingResult result =  e.data as BillingResult;
		if(result.isSuccess)  
		{
			OnAndroidInAppProcessingPurchasedProduct(result.purchase);		
		} 
		else 
		{
			if(mListener != null)
			{
				mListener.purchaseFailed();
			}
		}
		
		Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
	}
	
	private void OnAndroidInAppProductConsumed(CEvent e) 
	{
		BillingResult result =  e.data as BillingResult;
		if(result.isSuccess)  
		{
			OnAndroidInAppProcessingConsumeProduct(result.purchase);
		} 
		else 
		{
			if(mListener != null)
			{
				mListener.purchaseFailed();
			}
		}
		
		
		Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
	}
	
	
	
	/// <summary>
	/// Static, so it reaches instance state only through GetHelper. On a successful connection it
	/// registers the retrieval handler and asks for product details.
	/// </summary>
	private static void OnAndroidInAppBillingConnected(CEvent e) 
	{
		BillingResult result =  e.data as BillingResult;
		
		if(result.isSuccess) 
		{		
			AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnAndroidInAppRetrieveProductsFinished);
			AndroidInAppPurchaseManager.instance.retrieveProducDetails();
		}
		
		
		Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
	}
	
	private static void OnAndroidInAppRetrieveProductsFinished(CEvent e) 
	{	
		BillingResult result =  e.data as BillingResult;
		// Removed before processing, so the next successful connection registers it afresh instead
		// of stacking a second copy.
		AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnAndroidInAppRetrieveProductsFinished);
	
		//At this moment store inventory is loaded and we can check result
		if(result.isSuccess) 
		{
			GetHelper.iapLoaded = true;
			
			if(AndroidInAppPurchaseManager.instance.inventory.products != null)
			{
				foreach(GoogleProductTemplate p in AndroidInAppPurchaseManager.instance.inventory.products) 
				{	
					float priceVal = 0f;

					float.TryParse(p.price, out priceVal); 
						
					
					// A product still owned from an earlier purchase is consumed now, so it can be
					// bought again.
					if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(p.SKU)) 
					{
						AndroidInAppPurchaseManager.instance.consume(p.SKU);						
					}
					
					IAPItem newItem = new IAPItem(p.description, p.price, p.SKU, p.title, priceVal, p.priceCurrencyCode);
					
					Debug.Log(p.SKU + " = " +  p.price +  " ####  " + p.priceAmountMicros + " #### " + p.priceCurrencyCode);
					
					bool exist = false;
					
					foreach(IAPItem _item in GetHelper.allItemList)
					{
						if(_item.sku == p.SKU)
						{
							exist = true;
							break;
						}
					}
					if(!exist)
					{
						GetHelper.allItemList.Add(newItem);
					}
				}
			}
			else
			{
				Debug.Log("result.products is null");
			}
			
			if (GetHelper.mListener != null)
			{
				// Passes the whole accumulated list, unlike the Amazon path, which passes only the
				// items from the latest response.
				GetHelper.mListener.requestComplete(GetHelper.allItemList);
			}
		}
		else
		{
			if(GetHelper.mListener != null)
			{
				GetHelper.mListener.requestFailed();
			}
		}
	}
	
	/// <summary>
	/// Undoes Awake's subscriptions for the same store. The retrieval listener removes itself when
	/// it fires.
	/// </summary>
	private void OnDestroy () {
		if(Utility.ANDROID_GOOGLE_PLAY)
		{
		AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnAndroidInAppBillingConnected);
		AndroidInAppPurchaseManager.instance.removeEventListener("on_product_purchased", OnAndroidInAppProductPurchased);
		AndroidInAppPurchaseManager.instance.removeEventListener("on_product_consumed", OnAndroidInAppProductConsumed);
		}
		else if(Utility.ANDROID_AMAZON)
		{
		AmazonIAPManager.itemDataRequestFinishedEvent -= iapManagerRequestComplete;
		AmazonIAPManager.itemDataRequestFailedEvent -= iapManagerRequestFailed;
		AmazonIAPManager.purchaseSuccessfulEvent -= iapManagerBuyComplete;
		AmazonIAPManager.purchaseFailedEvent -= iapManagerBuyFailed;
		}
		mListener = null;
	}
	
	/// <summary>
	/// Only stops callbacks to the caller; store events are still handled, so a Google purchase
	/// still credits coins.
	/// </summary>
	public void cancelListener()
	{
		mListener = null;
	}
	
	
	private static Dictionary<string , int> vp;
}

public class IAPItem
{
	public string description;
	public string price;
	public float priceValue;
	public string sku;
	public string title;
	public string currencyCode;
	
	/// <summary>
	/// Amazon items are built with priceValue 0 and an empty currencyCode; Google items take both
	/// from the store.
	/// </summary>
	public IAPItem(string _description, string _price, string _sku, string _title, float _priceValue, string _currencyCode) 
	{
		description = _description;
		price = _price;
		sku = _sku;
		title = _title;
		priceValue = _priceValue;
		currencyCode = _currencyCode;
	}
}
