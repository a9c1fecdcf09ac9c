/*
 * Holds one parsed achievement row: the constructor reads index, type, value and achievement_id
 * from an XML node, and the getters expose them read-only.
 */
using System.Xml;

// achievement-table 의 한 Row
public class AchievementData
{
	private int mIndex;
	private EAchievementType mType;
	private int mValue;
	private string mAchievementID;
	
	public AchievementData(XmlNode _n)
	{
		mIndex = Utility.XmlParseInt(_n, "index");
		// Casting an int to an enum does not check it, so an unlisted number becomes an unnamed
		// EAchievementType value rather than an error.
		mType = (EAchievementType)Utility.XmlParseInt(_n, "type");
		mValue = Utility.XmlParseInt(_n, "value");
		mAchievementID = Utility.XmlParseString(_n, "achievement_id");
	}
	
	public int index { get { return mIndex; } }
	public EAchievementType type { get { return mType; } }
	/// <summary>
	/// AGAchievementManager reports this row once its counter is at least this target.
	/// </summary>
	public int value { get { return mValue; } }
	public string achievementID { get { return mAchievementID; } }
}
