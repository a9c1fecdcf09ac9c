/*
 * UI cell that shows one step of an achievement category: name, icon, description, reward,
 * progress and a row of step markers. initItem fills it from the data and the flags the caller
 * passes. onRewardButtonClicked accepts the reward through AchievementExManager, then refills the
 * same cell with the next step of the category, or redraws the current step if there is no next
 * one.
 */
using UnityEngine;

public class AchievementItemCell : MonoBehaviour 
{
	protected AchievementExData _achievement = null;

	/// <summary>
	/// Step marker sprites; their count is treated as the number of steps in a category.
	/// </summary>
	public UISprite[]	spStep = null;
	public UILabel		labelName = null;
	public UISprite		spriteIcon = null;
	public UILabel 		labelDescription = null;
	public UISprite		spriteRewardIcon = null;
	public UILabel		labelReward = null;

	public UISprite		spriteGoalRewardIcon = null;
	public UILabel		labelGoalReward = null;
	public UILabel		labelGoalStatus = null;
	
	public GameObject	objectStatus = null;
	public GameObject	objectRewardButton = null;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void initItem(AchievementExData achievement, int currentValue, bool isClearedAchievement, bool isAcceptedReward)
	{
		_achievement = achievement;
		
		// 목표 단계 표시
		this.setStep(achievement.step, isAcceptedReward);
		
		this.labelName.text = Localization.Get(achievement.name);
		this.spriteIcon.spriteName = "achievement_cat_" + achievement.category;
		this.labelDescription.text = Localization.Get(achievement.desc);
		
		// An Invalid reward leaves the reward sprites and labels as they were, which matters when
		// the cell is refilled. Item rewards always show a count of one.
		if(achievement.rewardType != EAchievementRewardType.Invalid) {
			if(achievement.rewardType == EAchievementRewardType.Coin) {
				this.spriteRewardIcon.spriteName = "coin_ui";
				this.spriteGoalRewardIcon.spriteName = "coin_ui";
				this.labelReward.text = achievement.rewardValue.ToString();
				this.labelGoalReward.text = achievement.rewardValue.ToString();
			} else if(achievement.rewardType == EAchievementRewardType.Live) {
				this.spriteRewardIcon.spriteName = "lives_ui";
				this.spriteGoalRewardIcon.spriteName = "lives_ui";
				this.labelReward.text = achievement.rewardValue.ToString();
				this.labelGoalReward.text = achievement.rewardValue.ToString();
			} else {
				// ItemButton 클래스의 static 함수를 통해 itemType으로 ui 의 sprite name 가져옴
				string spriteName = ItemButton.itemIconSrc(achievement.itemType);
				this.spriteGoalRewardIcon.spriteName = spriteName;
				this.spriteRewardIcon.spriteName = spriteName;
				this.labelReward.text = "x1";
				this.labelGoalReward.text = "x1";

			}
		}
		
		// Progress shows the raw counter, which may exceed the target, e.g. 12/10.
		this.labelGoalStatus.text = currentValue.ToString() + "/" + achievement.value.ToString();
		
		// Target not reached: the status is shown and the button hidden. Reached but not rewarded:
		// only the reward button is shown. Rewarded: both are hidden.
		if (isClearedAchievement) {
			if (isAcceptedReward) {
				this.objectStatus.SetActive(false);
				this.objectRewardButton.SetActive(false);
			} else {
				this.objectStatus.SetActive(false);
				this.objectRewardButton.SetActive(true);
			}
		} else {
			this.objectStatus.SetActive(true);
			this.objectRewardButton.SetActive(false);
		}
	}
	
	// 목표 단계 표시
	private void setStep(int step, bool isCleared)
	{
		// Markers before the current step are on, the current step's marker (index step-1) is on
		// only when isCleared, and later ones are off. Example with 3 markers, step 2, not
		// cleared: on, off, off.
		for (int i=0; i<this.spStep.GetLength(0); i++) {
			if (i < step) {
				if (i== step - 1) {
					if (isCleared) {
						this.spStep[i].gameObject.SetActive(true);
					} else {
						this.spStep[i].gameObject.SetActive(false);
					}
				} else {
					this.spStep[i].gameObject.SetActive(true);
				}
			} else {
				this.spStep[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void onRewardButtonClicked()
	{
		// The current marker lights up before the reward is accepted. The star effect plays at
		// that marker only when the step fits in the marker array.
		this.setStep(this._achievement.step, true);

		if(_achievement.step <= spStep.Length) {
			MapSceneEffectManager effectManager = MapSceneEffectManager.Instance;
			if(effectManager != null) {
				effectManager.ShowEffect(effectManager.starGetEffect, spStep[_achievement.step - 1].transform.position, 1);
			}
		}

		AchievementExManager.sharedManager.acceptReward(this._achievement.index, this.objectRewardButton.transform.position);
		
		if (this._achievement.step == this.spStep.GetLength(0)) {  // 마지막 단계일 경우
			this.objectStatus.SetActive(false);
			this.objectRewardButton.SetActive(false);
		} else {
			// 다음 단계 업적 데이터 설정
			AchievementExData nextAchievement = GameDataManager.Instance.getAchievementExData(this._achievement.category, (this._achievement.step+1));
			if (nextAchievement != null) {
				this.initItem(nextAchievement, AchievementExManager.sharedManager.getValue(nextAchievement.category), AchievementExManager.sharedManager.isClearAchievement(nextAchievement.index), AchievementExManager.sharedManager.isAcceptRewardAchievement(nextAchievement.index));	
			}else{
				// With no next step the current data is redrawn, now as rewarded, so both controls
				// hide.
				this.initItem(_achievement, AchievementExManager.sharedManager.getValue(_achievement.category), AchievementExManager.sharedManager.isClearAchievement(_achievement.index), AchievementExManager.sharedManager.isAcceptRewardAchievement(_achievement.index));
			}
		}
	}
}
