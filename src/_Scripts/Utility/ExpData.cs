/*
 * Holds one experience-table row read from an XML node in the constructor: level, the "exp" value,
 * stamina and the money reward, all exposed read-only.
 */
using UnityEngine;
using System.Xml;

public class ExpData {

	int mLevel;
	int mMaxExp;
	int mStamina;
	int mMoneyReward;

	public ExpData(XmlNode _n) {
		mLevel = Utility.XmlParseInt(_n, "level");
		mMaxExp = Utility.XmlParseInt(_n, "exp");
		mStamina = Utility.XmlParseInt(_n, "stamina");

		mMoneyReward = Utility.XmlParseInt(_n, "reward");
	}

	public int level {
		get { return mLevel; }
	}

	public int maxExp {
		get { return mMaxExp; }
	}

	public int stamina {
		get { return mStamina; }
	}

	public int moneyReward {
		get { return mMoneyReward; }
	}
}
