/*
 * Holds three read-only integers for a boss entry, filled once in the constructor from an XmlNode
 * through Utility.XmlParseInt.
 */
using System.Xml;

public class BossData
{
	private int mIndex;
	private int mStartCount;
	private int mMaxCount;

	public int index {
		get {
			return mIndex;
		}
	}
	
	public int startCount {
		get {
			return mStartCount;
		}
	}
	
	public int maxCount {
		get	{
			return mMaxCount;
		}
	}

	public BossData(XmlNode _n)
	{
		mIndex  = Utility.XmlParseInt(_n,"index");
		mStartCount  = Utility.XmlParseInt(_n,"start_count");
		mMaxCount  = Utility.XmlParseInt(_n,"map_count");
	}
}
