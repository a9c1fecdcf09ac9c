/*
 * Builds the gem purchase popup. On init it clones one GemButton per gem data entry, stacked
 * downward. It records each entry's SKU in the same order and asks the IAP helper for store
 * details, with itself as listener. requestComplete routes each returned item to the button at
 * that SKU's index. A popupBought or popupClosed message slides the popup out.
 */
using UnityEngine;

using System.Collections.Generic;

public class GemBuyPopup : PopupNormalBig  , IIAPHelperListener {

	public GemButton buttonSample;



	GameObject 	mMessageReceiver;
	public GameObject	messageReceiver{
		set{
			mMessageReceiver = value;
		}
	}
	
	
	/// <summary>
	/// Runs parallel to gemButtonList: index i holds the SKU of button i, and requestComplete
	/// relies on that.
	/// </summary>
	List<string> skuList;

	List<GemButton> gemButtonList;

	public static GemBuyPopup MakeGemPopup()
	{
		string gemPrefabName = "Prefab/Common/GemBuyPopup";
		return PopupBase.MakePopupStatic<GemBuyPopup>(gemPrefabName);
	}

	protected override void initPopup(){

		
		base.initPopup();

		loadIAP();


	}
	
	private void loadIAP(){

		gemButtonList = new List<GemButton>();

		List<ItemGemData> gemDataList = GameDataManager.Instance.allGemData;
		
		int count = 0;

		skuList = new List<string>();

		foreach(ItemGemData idata in gemDataList)
		{	
			// 인앱스 SKU에 등록되어 있는 스토어 상품 id를 리스트로 추가.
			skuList.Add(idata.inAppPurchaseProductSKUID);
			
			makeGemButton(idata , count++);
		}
		
		string[] skuArray = skuList.ToArray();
		
		IAPHelper.GetHelper.request(skuArray , this);
		
	}
	

	void makeGemButton(ItemGemData _data , int _index)
	{

		GameObject		go		= NGUITools.AddChild(popupObject, buttonSample.gameObject);
		GemButton		gb	= go.GetComponent<GemButton>();
		
		
		gb.setGemData(_data);
		gb.messageReceiver = gameObject;

		float posX = -11;
		// Rows start at y 132 and step down by 70, so index 2 sits at y -8.
		float posY = 132 - (_index * 70f) ;
		gb.transform.localPosition = new Vector3(posX, posY, 0);

		gemButtonList.Add(gb);
		
	}

	void OnDestroy(){

		if(IAPHelper.GetHelper != null){
			IAPHelper.GetHelper.cancelListener();
		}
		
	}


	// IIAPHelperListener
	public void requestComplete(List<IAPItem> _itemList){

		if(_itemList == null){
			return;
		}

		foreach(IAPItem item in _itemList)
		{
			string sku = item.sku;
			
			Debug.Log ("################### GEM BUY POPUP #############  :: " + item.sku);
			
			// An unknown SKU gets -1 and only logs the saved list. Duplicate SKUs resolve to the
			// first match.
			int itemIndex = (skuList.Contains(sku)?skuList.IndexOf(sku) : -1);
			if(itemIndex >= 0)
			{
				gemButtonList[itemIndex].setIapLoaded(item);
				
			}else{
				CGLog.Warning("Not Containing " + sku);

				string missedString = "Saved SKU: ";

				foreach(string tt in skuList){

					missedString += tt + ", ";

				}

				CGLog.Warning(missedString);
			}
		}
	}

	public void requestFailed(){

		
	}
	public void purchaseComplete(string _sku){

		
	}
	public void purchaseFailed(){
		
	}

	void popupBought(){
		moveOut(true);
	}

	void popupClosed(){
		moveOut(true);
	}
	
}
