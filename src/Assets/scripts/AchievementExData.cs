/*
 * Holds one parsed row of the extended achievement table, read once from an XML node in the
 * constructor: category, step, target value, reward type and amount, name, description and
 * achievement id. Every field is read-only after that through a getter.
 */
using System.Xml;

// achievement-ex-table 의 한 Row
public class AchievementExData
{
	private int mIndex;
	private string mCategory;
	private int mStep;
	private int mValue;
	private EAchievementRewardType mRewardType;
	private int mRewardValue;
	private string mName;
	private string mDesc;
	private string mAchievementID;
	
	public AchievementExData(XmlNode _n)
	{
		mIndex = Utility.XmlParseInt(_n, "index");
		mCategory = Utility.XmlParseString(_n, "category");
		mStep = Utility.XmlParseInt(_n, "step");
		mValue = Utility.XmlParseInt(_n, "value");
		// The reward type is stored as an integer and cast unchecked, so an unlisted number gives
		// an unnamed EAchievementRewardType value.
		mRewardType = (EAchievementRewardType)Utility.XmlParseInt(_n, "reward_type");
		mRewardValue = Utility.XmlParseInt(_n, "reward_value");
		mName = Utility.XmlParseString(_n, "name");
		mDesc = Utility.XmlParseString(_n, "desc");
		mAchievementID = Utility.XmlParseString(_n, "achievement_id");
	}
	
	public int index { get { return mIndex; } }
	public string category { get { return mCategory; } }
	public int step { get { return mStep; } }
	public int value { get { return mValue; } }
	public EAchievementRewardType rewardType { get { return mRewardType; } }
	/// <summary>
	/// The same integer is an amount for most reward types and is reused by itemType below, so one
	/// column carries either meaning depending on rewardType.
	/// </summary>
	public int rewardValue { get { return mRewardValue; } }
	// 아이템 보상일 때 rewardValue 가 아이템 종류
	public EItemType itemType { get { return (EItemType)mRewardValue; } }
	public string name { get { return mName; } }
	public string desc { get { return mDesc; } }
	public string achievementID { get { return mAchievementID; } }
}
