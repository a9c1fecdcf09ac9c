/*
 * On opening, shows the current level and logs an AchieveLevel event with the level and the
 * furthest reached index. It then refills hearts and plays the level-up effect when the effect
 * manager exists. Closing moves it out.
 */
using UnityEngine;

public class LevelUpPopup : PopupNormalBig {
	public UILabel levelLabel;
	
	protected override void initPopup() {
		base.initPopup();
		
		int level = UserDataManager.Instance.currentLevel;
		int heart = UserDataManager.Instance.maxHeart;
		
		levelLabel.text = level.ToString();
		
		int maxReachedIndex = GameDataManager.Instance.maxReachedIndex;
		
		EventLogManager.sharedManager.saveEvent(
			"AchieveLevel", level.ToString(), maxReachedIndex.ToString()
		);
				
		UserDataManager.Instance.refillHeart();
		
		MapSceneEffectManager effectManager = MapSceneEffectManager.Instance;
		if (effectManager != null) {
			effectManager.ShowEffect(effectManager.levelUp, Vector3.zero, 0);	
		}		
	}

	void levelUpPopupClose() {
		moveOut(true);
	}	
}
