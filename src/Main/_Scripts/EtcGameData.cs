/*
 * Holds miscellaneous game tuning values. The constructor sets defaults, and setDataByXmlNode then
 * replaces them with values read from an XML node.
 */
using UnityEngine;
using System.Xml;

public class EtcGameData {

	int mFirstBombStealStage;
	float mStaminaChargeTime;
	int mExplosiveDisableStage;

	public EtcGameData() {
		mFirstBombStealStage = 3;
		// explosiveDisableStage gets no default here, so it stays 0 until setDataByXmlNode runs.
		mStaminaChargeTime = 300.0f;
	}

	public void setDataByXmlNode(XmlNode _n) {
		
		mFirstBombStealStage = Utility.XmlParseInt(_n, "first_bomb_steal");

		float value = Utility.XmlParseFloat(_n, "charge_time_minute");
		// The XML value is in minutes and the field holds seconds, so 5 becomes 300, the same as
		// the constructor default.
		mStaminaChargeTime = value * 60.0f;

		mExplosiveDisableStage = Utility.XmlParseInt(_n, "explosive_disable");
	}

	public int firstBombStealStage {
		get { return mFirstBombStealStage; }
	}

	public float staminaChargeTime {
		get { return mStaminaChargeTime; }
	}

	public int explosiveDisableStage {
		get { return mExplosiveDisableStage; }
	}
}
