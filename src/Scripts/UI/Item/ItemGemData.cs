using System.Xml;
using UnityEngine;

/// <summary>
/// 인앱에서 판매하는 "젬"이라는 화폐에 대해 다루는 클래스
/// 젬으로 아이템을 구매하거나 젬을 구매하기 위한 비용 등을 결정한다
/// </summary>
public class ItemGemData 
{
	public ItemGemData(XmlNode _n)
	{
		mID = Utility.XmlParseInt(_n, "index");
		mName = Utility.XmlParseString(_n, "name");
		
		string skuSuffix 
			= Utility.XmlParseString(_n, "iap_sku_id");
		
		// The full SKU is the fixed prefix plus the XML suffix; a suffix "x" gives
		// "item.currency.x".
		mInAppProductSKUID = "item.currency." + skuSuffix;
		
		mCoin = Utility.XmlParseInt(_n, "gem");
		
		int isHotInt = Utility.XmlParseInt(_n, "hot");
		// Only exactly 1 marks the gem as hot; any other number is false.
		mHot = (isHotInt == 1) ? true : false;
		
	}
	
	private int mID;
	private string mName;
	private string mInAppProductSKUID;
	private int mCoin;
	private bool mHot;
	
	// 젬 식별자인듯
	public int id {
		get {
			return mID;
		}
	}
	
	// 젬의 이름
	public string name {
		get {
			return mName;
		}
	}
	
	public string inAppPurchaseProductSKUID {
		get {
			return mInAppProductSKUID;
		}
	}
	
	// 젬의 값. 
	public int coin {
		get {
			return mCoin;
		}
	}
	
	public bool hot {
		get {
			return mHot;
		}
	}
}
