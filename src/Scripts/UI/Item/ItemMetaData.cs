/*
 * Holds one item's definition, read from an XML node when it is built and read-only afterwards.
 * index, name, price and iap_sku_id are read with no fallback. value, desc, activate_time and
 * count fall back to 0, empty, 0 and 1 when parsing throws. The item type comes from the index
 * together with the kind. The SKU is stored either as "-" or as a full id built by getSKUID.
 */
using System;
using System.Xml;
using UnityEngine;

/// <summary>
/// 인게임에서 사용되는 아이템들의 정보를 다루는 클래스
/// <tempalte base="encode_item" type="aftergame" story="w1-1" story_name="Iguana" character="ViviandCando" />
/// </summary>
public class ItemMetaData 
{
	private int mIndex;
	
	public int index {
		get { return mIndex; }
	}
	
	protected EItemType mItemType;
	public EItemType itemType {
		get { return mItemType; }
	}
	
	private string mName;
	public string name 
	{
		get { return mName; }
	}
	
	private string mDescription;
	public string description {
		get { return mDescription; }
	}

	private int mPrice;
	public int price {
		get { return mPrice; }
	}
	
	private float mActivateTime;
	public float itemActivateTime {
		get { return mActivateTime; }
	}

	// EtcItem이 상속하므로 보호키워드 
	protected int mValue;
	public int itemValue {
		get { return mValue; }
	}
	
	private string mInAppPurchaseSKUID;
	/// <summary>
	/// "-" means the item has no store product; any other SKU makes it an in-app purchase item.
	/// </summary>
	public bool IAPItem {
		get { return !mInAppPurchaseSKUID.Equals("-"); } 
	}
	
	public string inAppPurchaseSKUID {
		get { return mInAppPurchaseSKUID; }
	}

	private int mProductCount;
	public int productCount {
		get { return mProductCount; }
	}
	
	/// <summary>
	/// The optional fields use try/catch so a missing or bad attribute gives the default instead of
	/// aborting the whole item.
	/// </summary>
	public ItemMetaData(XmlNode _n, EItemKindType _kindType)
	{
		mIndex = Utility.XmlParseInt(_n, "index");
		// The same index maps to a different EItemType for each kind, so both are needed.
		mItemType = Utility.FindItemType(mIndex, _kindType);
		
		mName = Utility.XmlParseString(_n, "name");
		
		mPrice = Utility.XmlParseInt(_n, "price");
		
		string valueStr = "value";
		try {
			mValue = Utility.XmlParseInt(_n, valueStr);
		}catch (Exception) {
			mValue = 0;
		}
		
		string descriptionStr = "desc";
		try {
			string str = Utility.XmlParseString(_n, descriptionStr);
			mDescription = Utility.lineChangeConvertedString(str);
		} catch (Exception) {
			mDescription = string.Empty;
		}
		
		string activateTimeStr = "activate_time"; 
		try {
			mActivateTime 
				= Utility.XmlParseFloat(_n, activateTimeStr);
		}catch (Exception) {
			mActivateTime = 0;
		}
		
		string skuSuffix 
			= Utility.XmlParseString(_n, "iap_sku_id");
		mInAppPurchaseSKUID 
			= getSKUID(skuSuffix, _kindType);
		
		try {
			mProductCount 
				= Utility.XmlParseInt(_n, "count");
		} catch (Exception) {
			mProductCount = 1;
		}
	}
	
	// _suffix : android-aftergame-package
	// return : item.aftergame.android-aftergame-package
	private string getSKUID(string _suffix, EItemKindType _kindType)
	{
		// "-" passes through unchanged so IAPItem can detect it.
		if (_suffix.Equals("-")) {
			return _suffix;
		}
		
		string str = "item.";
		
		switch (_kindType) {
		case EItemKindType.BeforeGame:
			str += "beforegame";
			break;
		case EItemKindType.InGame:
			str += "ingame";
			break;
		case EItemKindType.AfterGame:
			str += "aftergame";
			break;
		}
		
		// For a kind not in the switch the middle part is empty: suffix "x" gives "item..x".
		str += "." + _suffix;
		
		return str;
	}
}
