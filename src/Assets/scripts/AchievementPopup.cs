/*
 * Popup that lists one achievement cell per category plus an accepted-of-total counter. initPopup
 * registers for the reward-accepted notification, sets the platform icon and schedules the list
 * build after 0.1 seconds. Each reward accepted in a cell posts that message, which refreshes the
 * counter. OnDestroy removes the observer.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementPopup : PopupNormalBig 
{
	public UIGrid grid = null;
	public GameObject achievementItem = null;

	public UISprite spriteGameCenter = null;

	public UILabel labelClearStatus = null;
	// Use this for initialization
	protected override void initPopup()
	{
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnAchievementAcceptReward, Message.AchievementAcceptReward, null);
		base.initPopup();
		if(Utility.ANDROID_GOOGLE_PLAY) {
			spriteGameCenter.spriteName = "icon_google";
		} else if(Utility.ANDROID_AMAZON) {
			spriteGameCenter.spriteName = "amazon_game_circle";
		}
		// Invoke finds initItem by its name string, so renaming the method stops the list from
		// being built.
		this.Invoke("initItem", 0.1f);
	}

	void OnDestroy()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null) {
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnAchievementAcceptReward);
		}
	}
	
	// 닫기 버튼 클릭.
	public void closeButtonClicked()
	{
		this.moveOut(true);
	}
	
	private void initItem()
	{
		if (this.grid == null) {
			CGLog.Warning("grid object is not assign.");
			return;
		}

		// 업적 카테고리 목록 정보를 구함.
		List<string> categoryList = GameDataManager.Instance.getAchievementExCategoryList();
		// For each category the steps are sorted, and the first step that is not cleared, or
		// cleared but not rewarded, is shown. If every step is done, the step whose number equals
		// the list length is shown. Example: steps 1 to 3 all rewarded shows step 3. If no step
		// matches, the category gets no cell.
		foreach(string category in categoryList) {
			List<AchievementExData> achievementList = GameDataManager.Instance.getAchievementExDataList(category);
			// sorting
			achievementList.Sort(new IAchievementSort.Sort_Achievement_Step());

			// 보여줘야할 업적 데이터. 
			AchievementExData achievementData = null;

			// 각 아이템에 대한 정보 처리.
			foreach(AchievementExData _ach in achievementList) {
				// 업적을 수행하지 않았다면 보여줌.
				if (!AchievementExManager.sharedManager.isClearAchievement(_ach.index)) {
					achievementData = _ach;
					break;
				}
				
				// 업적을 수행했으나 업적 보상을 받지 않았으면 보여줌.
				if (!AchievementExManager.sharedManager.isAcceptRewardAchievement(_ach.index)) {
					achievementData = _ach;
					break;
				}
				
				// 업적을 수행했고 보상도 받았으나 최종단계까지 오지 않았다면 보여줌.
				if (_ach.step == achievementList.Count) {
					achievementData = _ach;
					break;
				}
			}
			
			if (achievementData != null) {
                
                // Achievement Object 생성
				GameObject item = Instantiate(this.achievementItem, new Vector3(0, 0, 1), Quaternion.identity) as GameObject;
				// Parented under the grid and reset to unit scale so that grid.Reposition can lay
				// the cells out.
				item.transform.parent = this.grid.transform;
				item.transform.position = new Vector3(0, 0, 0);
				item.transform.localScale = new Vector3(1, 1, 1);
                
				AchievementItemCell achievementCell = item.GetComponent<AchievementItemCell>();
				achievementCell.initItem(achievementData, AchievementExManager.sharedManager.getValue(achievementData.category), AchievementExManager.sharedManager.isClearAchievement(achievementData.index), AchievementExManager.sharedManager.isAcceptRewardAchievement(achievementData.index));
			}
		}
		this.grid.Reposition();
		
		float scaleVal = Utility.WindowScaleFactor;
		
		// The popup scale follows the window factor, capped at 1.4, then cut by 7 percent when
		// above 1 and by another 5 percent on tablets. Example: factor 1.6 caps to 1.4, becomes
		// 1.302, and about 1.237 on a tablet.
		if (scaleVal > 1.4f) {
			scaleVal = 1.4f;
		}
		if (scaleVal > 1) {
			scaleVal *= 0.93f;
		}

		if (Utility.isTablet) {
			scaleVal *= 0.95f;
		}

		base.gameObject.transform.localScale = new Vector3(scaleVal, scaleVal, scaleVal);
		
		// 업적 진행상황 초기화.
		this.updateAchievementStatus();
	}
	
	protected void OnAchievementAcceptReward(Notification notification)
	{
		this.updateAchievementStatus();
	}
	
	// 업적 진행 상황을 갱신시킴
	protected void updateAchievementStatus()
	{
		// 현재 달성한 업적 갯수를 구함.
		int achieveTotalValue = GameDataManager.Instance.getAchievementExCount();
		// The first number is accepted rewards and the second is every achievement in the game
		// data.
		int achieveClearValue = AchievementExManager.sharedManager.getClearCount();
		this.labelClearStatus.text = achieveClearValue.ToString() + "/" + achieveTotalValue.ToString();
	}

	public void onGameCenterButtonClicked()
	{
		AchievementExManager.sharedManager.showAchievementsUI();
	}


	public void onFBCallbcak(FBResult result) {
		// Logs the error if there is one, otherwise the response text; a result with neither logs
		// nothing.
		if ( !string.IsNullOrEmpty(result.Error) ) {
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if ( !string.IsNullOrEmpty(result.Text) ) {
			Debug.Log("Success Response:\n" + result.Text);
		}
	}
}
