/*
 * Read-only record of one map reward parsed from an XML node. The constructor reads its index,
 * type, value and map ID as integers and casts the type integer directly to EOnMapRewardType.
 */
using System.Xml;

public class OnMapRewardData
{
	int mIndex;
	public int index
	{
		get
		{
			return mIndex;
		}
	}
	
	EOnMapRewardType mType;
	
	public EOnMapRewardType type
	{
		get
		{
			return mType;
		}
	}
	
	int mRewardValue;
	public int rewardValue
	{
		get
		{
			return mRewardValue;
		}
	}
	
	int mMapID;
	public int mapID
	{
		get
		{
			return mMapID;
		}
	}
	
	public OnMapRewardData(XmlNode _n)
	{
		mIndex = Utility.XmlParseInt(_n, "index");
		
		mType = (EOnMapRewardType)Utility.XmlParseInt(_n, "type");
		mRewardValue = Utility.XmlParseInt(_n, "value");
		mMapID = Utility.XmlParseInt(_n, "mapid");
	}
}
