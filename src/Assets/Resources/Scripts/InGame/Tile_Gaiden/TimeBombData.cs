/*
 * Reads a time bomb's settings once from an XML node and exposes them as read-only values. The max
 * count is read from the map_count attribute.
 */
using System.Xml;

public class TimeBombData  {
	private int mIndex;
	private int mMaxCount;
	private int mFrequency;
	private int mCountdown;
	
	public TimeBombData(XmlNode _n){
		mIndex = Utility.XmlParseInt(_n, "index");
		mMaxCount = Utility.XmlParseInt(_n, "map_count");
		mFrequency = Utility.XmlParseInt(_n, "frequency");
		mCountdown = Utility.XmlParseInt(_n, "countdown");
	}
	
	public int index{
		get{return mIndex;}
	}
	public int maxCount{
		get{return mMaxCount;}
	}
	public int frequency{
		get{return mFrequency;}
	}
	public int countdown{
		get{return mCountdown;}
	}
}
