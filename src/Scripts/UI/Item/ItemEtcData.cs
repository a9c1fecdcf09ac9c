/*
 * Reads an after-game item definition from an XML node. The type attribute becomes the etc item
 * kind, and the numeric bonus attribute is mapped to the tile type the item gives.
 */
using System.Xml;
using UnityEngine;

/// <summary>
///	인게임에서 사용되는 아이템들의 정보를 다루는 클래스
///	<tempalte base="encode_item" type="aftergame" story="w1-1" story_name="Iguana" character="ViviandCando" />
/// </summary>
public class ItemEtcData : ItemMetaData 
{
	/// <summary>
	/// Index values as stored in the XML; the constructor switch maps each one to a single
	/// ETileType.
	/// </summary>
	private enum EBonusBombTileType 
	{	
		Invalid = -1,
		Normal = 0,
		M4 = 1,
		M5 = 2,
		M6 = 3,
		Cross = 4,
		Diamond = 5,
		BigCross = 6
	}
	
	private EEtcItemType mEtcItemType;
	public EEtcItemType etcItemType {
		get { return mEtcItemType; }
	}
	
	private ETileType mBonusBombTileType;
	public ETileType bonusBombTileType {
		get { return mBonusBombTileType; }
	}
	
	
	
	public ItemEtcData(XmlNode _n) : base(_n, EItemKindType.AfterGame)
	{
		mEtcItemType = (EEtcItemType) Utility.XmlParseInt(_n, "type");
		
		EBonusBombTileType bonusIndexType = (EBonusBombTileType) Utility.XmlParseInt(_n, "bonus");
		
		// Any bonus value without a case, including -1, leaves the tile type Invalid.
		mBonusBombTileType = ETileType.Invalid;
		
		switch (bonusIndexType) {
		case EBonusBombTileType.Normal:
			mBonusBombTileType = ETileType.Normal;
			break;
		case EBonusBombTileType.M4:
			mBonusBombTileType = ETileType.Bomb_M4;
			break;
		case EBonusBombTileType.M5:
			mBonusBombTileType = ETileType.Bomb_M5;
			break;
		case EBonusBombTileType.M6:
			mBonusBombTileType = ETileType.Bomb_M6;
			break;
		case EBonusBombTileType.Cross:
			mBonusBombTileType = ETileType.Explosive_3COMBO;
			break;
		case EBonusBombTileType.Diamond:
			mBonusBombTileType = ETileType.Explosive_5COMBO;
			break;
		case EBonusBombTileType.BigCross:
			mBonusBombTileType = ETileType.Explosive_7COMBO;
			break;
		}
	}
}
