/*
 * Keeps one running counter per EAchievementType, saves the whole table after every change, and
 * reports each achievement row whose target the new counter meets. addValue adds to the stored
 * count while setValue keeps only a new maximum; both pass through updateValue, which saves and
 * then walks GameDataManager's rows for that type. report sends full progress to Google Play when
 * the local user is authenticated, or to AGSAchievementsClient on the Amazon build. One shared
 * instance is created on first access and loads the table in its constructor.
 */
using System.Collections.Generic;
using UnityEngine;

// EAchievementType 별 업적 수치를 모으고 Google Play / GameCircle 에 보고
public class AGAchievementManager
{
	private static AGAchievementManager singletonInstance = null;
	
	private Dictionary<EAchievementType, int> valueDic = null;
	private string valuePath = null;
	
	public AGAchievementManager()
	{
		// The save key that loadDictionary and saveDictionary both use for this table.
		this.valuePath = "a8g3kd92jfh4ag7xq1";
		this.valueDic = Utility.loadDictionary<EAchievementType, int>(this.valuePath);
	}
	
	public static AGAchievementManager sharedManager
	{
		get {
			if (singletonInstance == null) {
				singletonInstance = new AGAchievementManager();
			}
			return singletonInstance;
		}
	}
	
	private int getValue(EAchievementType _type)
	{
		return this.valueDic.ContainsKey(_type) ? this.valueDic[_type] : 0;
	}
	
	public void addValue(EAchievementType _type, int _value = 1)
	{
		this.updateValue(_type, this.getValue(_type) + _value);
	}
	
	// 최고 기록 (콤보, 레벨)
	public void setValue(EAchievementType _type, int _value)
	{
		if (_value > this.getValue(_type)) {
			this.updateValue(_type, _value);
		}
	}
	
	private void updateValue(EAchievementType _type, int _value)
	{
		// Invalid is neither stored nor reported.
		if (_type == EAchievementType.Invalid) {
			return;
		}
		
		this.valueDic[_type] = _value;
		Utility.saveDictionary<EAchievementType, int>(this.valuePath, this.valueDic);
		
		// 목표에 도달한 업적을 모두 보고 (로그인 전에 도달해 보고하지 못한 것도 다시)
		foreach (AchievementData data in GameDataManager.Instance.getAchievementDataList(_type)) {
			if (data.value <= _value) {
				this.report(data);
			}
		}
	}
	
	private void report(AchievementData _data)
	{
		if (Utility.ANDROID_GOOGLE_PLAY) {
			if (Social.localUser.authenticated) {
				Social.ReportProgress(_data.achievementID, 100.0, (bool success) => {
					CGLog.Normal("ACHIEVEMENT " + _data.achievementID + " : " + success);
				});
			}
		} else if (Utility.ANDROID_AMAZON) {
			AGSAchievementsClient.UpdateAchievementProgress(_data.achievementID, 100.0f);
		}
	}
}
