/*
 * Tracks a progress counter per category and two saved index lists: achievements whose target was
 * reached, and achievements whose reward was taken. All three are loaded through Utility at
 * construction and saved back after each change, so the state survives restarts. setValue is the
 * hub: it stores the counter, compares it with every achievement of that category from
 * GameDataManager, records newly reached ones and forwards progress to Google Play or Amazon.
 * acceptReward grants the reward, records the index and posts a notification for listeners such as
 * the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class AchievementExManager
{
	private static AchievementExManager singletonInstance = null;
	public static string        ACHIV_CATEGORY_DECAY = "decay";
	public static string        ACHIV_CATEGORY_STAR = "star";
	public static string        ACHIV_CATEGORY_DWARF = "dwarf";
	
	/// <summary>
	/// Progress counter per category, saved under storeDataPath.
	/// </summary>
	private Dictionary<string, int> storeDataDic = null;
	private string storeDataPath = null;
	/// <summary>
	/// Indexes of achievements whose target was reached, in the order they were reached.
	/// </summary>
	private List<int> clearedAchieveIndexList = null;
	private string clearedAchievementPath = null;
	/// <summary>
	/// Indexes of achievements whose reward was accepted; getClearCount and
	/// isExistUnconfirmedAchievement compare its size with the cleared list.
	/// </summary>
	private List<int> acceptRewardAchieveIndexList = null;
	private string acceptRewardAchievementPath = null;

	#region Constructor

	public AchievementExManager()
	{
		this.storeDataPath = "23u4o2[3u4oeir8772324erejhwr";
		// Each path string is the storage key for its collection, and the same key is passed to
		// the matching save and reset calls.
		this.storeDataDic = Utility.loadDictionary<string, int>(this.storeDataPath);
		
		this.clearedAchievementPath = "3246fgyhdg7786yh345s3dfds";
		this.clearedAchieveIndexList = Utility.loadList<int>(this.clearedAchievementPath);

		this.acceptRewardAchievementPath = "46tegfdsg8989234323rfsgh34323";
		this.acceptRewardAchieveIndexList = Utility.loadList<int>(this.acceptRewardAchievementPath);

		// The Game Center progress handler is attached only if Game Center is already initialised
		// and authenticated when this instance is created; this class never attaches it later.
		if (GameCenterManager.IsInited && GameCenterManager.IsPlayerAuthed) {
			GameCenterManager.OnAchievementsProgress += gameCenterOnAchievementsProgress;
		}
	}
	
	#endregion
	
	#region Properties
	
	/// <summary>
	/// Created on first access, so the saved data is loaded the first time any caller touches the
	/// manager.
	/// </summary>
	public static AchievementExManager sharedManager
	{
		get {
			if (singletonInstance == null) {
				singletonInstance = new AchievementExManager();
				if (singletonInstance == null) {
					CGLog.Normal("AchievementExManager make FAIL.");
				}
			}
			return singletonInstance;
		}
	}

	private bool isGameCenterLoaded {
		get {
			// False on every platform other than iOS, whatever the Game Center state.
			if (Application.platform != RuntimePlatform.IPhonePlayer) {
				return false;
			}
			return GameCenterManager.IsInited && GameCenterManager.IsPlayerAuthed;
		}
	}
	#endregion
	
	#region Functions

	private void processGameCenterAuth(bool _isSucceeded)
	{
		if (_isSucceeded == true) {
			GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		}
	}
	public void showAchievementsUI()
	{
		// On Google Play the local user is signed in first if needed, and the UI is shown only on
		// success; a failed sign-in shows nothing. Any other build opens the Amazon overlay.
		if(Utility.ANDROID_GOOGLE_PLAY) {
			if (Social.localUser.authenticated) {
				Social.ShowAchievementsUI();
			} else {
				Social.localUser.Authenticate((bool success) => {
					if (success) {
						Social.ShowAchievementsUI();
					} else {
					}
				});
			}
		} else {
			AGSAchievementsClient.ShowAchievementsOverlay();
		}
	}

	/// <summary>
	/// Adds to the stored counter, where an absent category starts from 0, then delegates to
	/// setValue, so the result says whether this step cleared a new achievement. Example: stored 7
	/// plus 3 calls setValue(category, 10).
	/// </summary>
	public bool addValue(string _category, int _value)
	{
		int resultValue = _value;
		// 파일에 데이터가 들어 있으면 기존 데이터를 가져와서 증가시킨다.
		if (this.storeDataDic.ContainsKey(_category)) {
			resultValue = this.storeDataDic[_category] + _value; 
		}
		// 이전에 사용된 같은 이벤트의 값 키가 있는 경우 새로 값을 설정한다.
		return this.setValue(_category, resultValue);
	}

	public int getValue(string _category)
	{
		// An unknown category reads as 0, which matches the starting point addValue uses.
		if (this.storeDataDic.ContainsKey(_category) == false) {
			return 0;
		}
		return this.storeDataDic[_category];
	}

	/// <summary>
	/// Overwrites the counter and saves it at once, then checks every achievement of the category
	/// against the new value. Returns true only if this call newly cleared at least one
	/// achievement. A lower value never removes an index that was already cleared. Progress is
	/// reported for each achievement not cleared before this call, including ones cleared in this
	/// same pass.
	/// </summary>
	public bool setValue(string _category, int _value)
	{
		bool isExistClearAchievement = false;
		if (this.storeDataDic.ContainsKey(_category) == false) {
			this.storeDataDic.Add(_category, _value);
		} else {
			this.storeDataDic[_category] = _value;
		}
		// 실시간으로 데이터를 갱신해준다.
		Utility.saveDictionary<string, int>(this.storeDataPath, this.storeDataDic);

		// 해당 진행 정보에 따라 성과 달성 여부를 체크
		List<AchievementExData> dataList = GameDataManager.Instance.getAchievementExDataList(_category);
		if (dataList.Count > 0) {
			foreach (AchievementExData data in dataList) {
				// 이미 체크를 완료한 업적인 경우 처리할 필요가 없다.
				if (this.clearedAchieveIndexList.Contains(data.index) == true) {
					continue;
				}
				// 이번에 클리어한 업적인 경우 미확인 업적 리스트에 추가시킴.
				if (_value >= data.value) {
					this.clearedAchieveIndexList.Add(data.index);
					Utility.saveList<int>(this.clearedAchievementPath, this.clearedAchieveIndexList);
					isExistClearAchievement =  true;
				}
				// 구글 플레이 게임 및 Amazon 게임 서비스에 업적 진행 상태를 갱신시킴.
				this.processAchievement(data, _value);
			}
		}
		
		return isExistClearAchievement;
	}

	public void resetValue(string _category)
	{
		// Removes only the counter; the cleared and rewarded lists are left as they are.
		if (this.storeDataDic.ContainsKey(_category)) {
			this.storeDataDic.Remove(_category);
			Utility.saveDictionary<string, int>(this.storeDataPath, this.storeDataDic);
		}
	}

	/// <summary>
	/// An unknown index does nothing. The index is appended without a duplicate check, so each call
	/// grants the reward again and lengthens the list that getClearCount counts.
	/// </summary>
	public void acceptReward(int _index, Vector3 localPosition)
	{
		AchievementExData achievementData = GameDataManager.Instance.getAchievementExData(_index);
		if (achievementData != null) {
			this.processReward(achievementData, localPosition);
			this.acceptRewardAchieveIndexList.Add(_index);
			Utility.saveList<int>(this.acceptRewardAchievementPath, this.acceptRewardAchieveIndexList);
			
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AchievementAcceptReward);
		}
	}
	
	/// <summary>
	/// Coin rewards animate coins from the given position, converted into MoneyAniManager's local
	/// space. Live adds hearts. Any other non-Invalid type treats rewardValue as an EItemType and
	/// buys that item with the flag true. Coin and Live do nothing when the value is not positive.
	/// </summary>
	private void processReward(AchievementExData _data, Vector3 localPosition)
	{
		if (_data.rewardType == EAchievementRewardType.Invalid) {
			return;
		}

		if (_data.rewardType == EAchievementRewardType.Coin) {
			if (_data.rewardValue > 0) {
				SoundManager.playCoinSound();
				Vector3 convertedPos = MoneyAniManager.instance.transform.InverseTransformPoint(localPosition);
				MoneyAniManager.instance.addCoinWithAnimation(convertedPos, _data.rewardValue, false);
			}
		}
		else if (_data.rewardType == EAchievementRewardType.Live) {
			if (_data.rewardValue > 0) {
				SoundManager.playCoinSound();
				UserDataManager.Instance.addHeart(_data.rewardValue);
			}
		} else {
			UserDataManager.Instance.buyItem((EItemType)_data.rewardValue, true);
		}
	}
	
	private void processAchievement(AchievementExData _data, int _value)
	{
		// A target that is not positive is skipped, so the division below is never by zero.
		if (_data == null || _data.value <= 0) {
			return;
		}

		try
		{
			// Percent is value over target times 100, floored at 1. Example: 3 of 10 gives 30, 0
			// of 10 gives 1, and values above the target exceed 100. Google Play gets only a 100
			// percent report, once the value reaches the target and the id maps to a code. Amazon
			// gets the percentage on every call.
			float achievementPercent = ((float)_value / (float)_data.value) * 100.0f;
			achievementPercent = achievementPercent < 1.0f ? 1.0f: achievementPercent;
			if(Utility.ANDROID_GOOGLE_PLAY) {
				if(_data.value < _value || _data.value == _value) {
					string achievementCode = GooglePlayGameUtil.AchievementCodeFromId(_data.achievementID);
					if( !string.IsNullOrEmpty(achievementCode) ) {
						Social.ReportProgress(achievementCode, 100.0, (bool success) => {
						});
					}
				}
			} else if(Utility.ANDROID_AMAZON) {
				AGSAchievementsClient.UpdateAchievementProgress(_data.achievementID,achievementPercent);
			}
		} catch(System.Exception e) {
			CGLog.Warning("Achievement Crashed With " + e);
		}


	}
	
	#endregion
	
	//GAME CENTER ACHIEVEMENT CALLBACK
	protected void gameCenterOnAchievementsProgress(ISN_AcheivmentProgressResult result) {
		// Only logs the outcome of each Game Center progress update.
		if(result.IsSucceeded) {
			CGLog.Normal("UPDATE SUCCESS: " + result.info.id);
		}
		else {
			CGLog.Normal("UPDATE FAIL: " + result.info.id);
		}
	}
	
	private void achievementUpdateSucceeded(string _data)
	{
		CGLog.Normal("UPDATE SUCCESS: " + _data);
	}
	
	private void achievementUpdateFailed(string _data, string _error)
	{
		CGLog.Normal("UPDATE FAIL: " + _error + " / " + _data);
	}
	
	///////////////////////////////////////////////
	#region 업적 달성, 보상 관련 기능 정리
	///////////////////////////////////////////////
	
	/// <summary>
	/// 업적을 클리어 했는지 여부를 리턴함.
	/// </summary>
	/// <returns><c>true</c> if is clear achievement; otherwise, <c>false</c>.</returns>
	/// <param name="_index">Index.</param>
	public bool isClearAchievement(int _index)
	{
		return this.clearedAchieveIndexList.Contains(_index);
	}
	
	/// <summary>
	/// 업적 보상을 받았는지 여부를 리턴함.
	/// </summary>
	/// <returns><c>true</c> if is accept reward achievement; otherwise, <c>false</c>.</returns>
	/// <param name="_index">Index.</param>
	public bool isAcceptRewardAchievement(int _index)
	{
		return this.acceptRewardAchieveIndexList.Contains(_index);
	}
	
	public void resetAchievementCache()
	{
		// Resets all three saved collections and reloads them, so the in-memory state matches what
		// the loaders return after the reset.
		Utility.resetSavedData(this.storeDataPath);
		Utility.resetSavedData(this.clearedAchievementPath);
		Utility.resetSavedData(this.acceptRewardAchievementPath);
		
		this.storeDataDic = Utility.loadDictionary<string, int>(this.storeDataPath);
		this.clearedAchieveIndexList = Utility.loadList<int>(this.clearedAchievementPath);
		this.acceptRewardAchieveIndexList = Utility.loadList<int>(this.acceptRewardAchievementPath);
	}
	
	/// <summary>
	/// 업적 보상을 수락한 업적의 숫자를 리턴함.
	/// </summary>
	/// <returns>The clear count.</returns>
	public int getClearCount()
	{
		// Counts reward acceptances, not clears, so an achievement counts only after its reward is
		// taken.
		return this.acceptRewardAchieveIndexList.Count;
	}

	public bool isExistUnconfirmedAchievement()
	{
		// True when more achievements were cleared than rewarded, which assumes every accepted
		// index is also in the cleared list.
		if (this.clearedAchieveIndexList.Count > this.acceptRewardAchieveIndexList.Count) {
			return true;
		}
		return false;
	}

	///////////////////////////////////////////////
	#endregion
	///////////////////////////////////////////////


	
}
