/*
 * Drives the popup shown before a stage starts. setMapData stores the MapData and fills the goal
 * icon, mode text, earned stars with a grow animation, and boss styling. The start and cancel
 * handlers read the stored map, so setMapData must run first. Starting either hands the map to
 * PopupManager and moves the popup out, or opens a stamina popup and logs the shortage.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GameStartPopup : PopupNormalBig {
	public UILocalizeValue	stageLabelLocal;

	public UISprite goalSprite;
	public UILabel goalLabel;
	public UISprite[] starSprite;
	public List<UISprite> changedWhenBossSpriteList;
	public List<UILabel> changedWhenBossLabelList;
	
	public ItemSideUIUsingItem itemComponent;

	public UISprite bossTargetSprite;
	
	private MapData mData;

	public UIButton closeButton;
	
	// ================================================================================================
	// setMapData
	// ================================================================================================
	public void setMapData(MapData _m) {
		mData = _m;
		itemComponent.setMapData(_m);
		
		// goal sprite
		string goalSpriteName = string.Empty;
		
		// Success types not listed leave the name empty, so the goal sprite keeps its previous
		// image unless the boss check below sets one.
		switch (_m.firstSuccessType) {
		case EGameSuccessType.GatherMarble:
			goalSpriteName = "mode_mirror";
			break;
		case EGameSuccessType.KillEveryMonster:
			goalSpriteName = "target_shadow";
			break;
		case EGameSuccessType.OverScore:
		case EGameSuccessType.AchieveMission:
		case EGameSuccessType.BreakMirror:
			goalSpriteName = "target_score";
			break;
		case EGameSuccessType.ShootDwarf:
			goalSpriteName = "target_dwarf";
			break;
		}
		
		// boss target check
		if (_m.bossID >= 0) {
			bossTargetSprite.alpha = 1f;
			goalSpriteName = "target_boss_1";
		} else {
			bossTargetSprite.alpha = 0f;
		}
		
		if (!goalSpriteName.Equals(string.Empty)) {
			goalSprite.spriteName = goalSpriteName;
			goalSprite.MakePixelPerfect();
		}
		
		// goal text
		goalLabel.text = Utility.modeString(_m, true, false);
		
		// star sprite
		int maxscore = UserDataManager.Instance.maxScore(_m.getIndex());
		int starCount = _m.starCount(maxscore);
		
		// z runs from 2 down to 0, and star z is shown when starCount exceeds z. For example,
		// starCount 2 hides star 2 and shows stars 1 and 0, each shrunk to 1×1 and then tweened
		// back to its original size over 0.8 s.
		for (int i_star = 0; i_star < 3; i_star++) {
			
			// i_star : 밑에서부터.	0 (1 star), 1 (2 star), 2 (3 star)
			// 출력은 n - i_star번째.
			
			int z = 2 - i_star;
			UISprite aSprite = starSprite[z];
			aSprite.alpha = 0;
			
			if (starCount > z) {	// 보여줘야함.
				int sizex = aSprite.width;
				int sizey = aSprite.height;
				
				aSprite.width = 1;
				aSprite.height = 1;
				aSprite.alpha = 1;
				
				TweenSize.Begin(aSprite, 0.8f, sizex, sizey);
			}
		}
		
		// boss stage change
		if (_m.bossID >= 0) {
			foreach (UISprite s in changedWhenBossSpriteList) {
				string spriteName = s.spriteName;
				spriteName = "boss_" + spriteName;
				s.spriteName = spriteName;
			}
			
			float r = 165;
			float g = 29;
			float b = 0;
			
			// Channels are divided by 255 because Color takes 0–1 values; here that is red 165,
			// green 29, blue 0.
			Color c = new Color(r/255,g/255,b/255,1);
			
			foreach (UILabel label in changedWhenBossLabelList) {
				label.color = c;
			}
		}

		// The 1-based stage number is set 0.06 s later through Invoke by method name.
		Invoke ("delaySetStage", 0.06f);	
	}
	
	void delaySetStage() {
		stageLabelLocal.setStringWithValue( (mData.getIndex()+1) );
	}
	
	// ================================================================================================
	// start button
	// ================================================================================================
	void startGame() {

		MapSceneManager msm = (MapSceneManager)FindObjectOfType(typeof(MapSceneManager));
		// Enough hearts means the current count minus the map's heart cost is not negative; for
		// example, 3 hearts and a cost of 1 starts the stage. No hearts are deducted here.
		if(UserDataManager.Instance.currentHeart - mData.getHeart() >= 0) {
			PopupManager pm = (messageReceiver != null) ? messageReceiver.GetComponent<PopupManager>() : null;
			if (pm != null) {
				pm.selectedMapData = mData;
			} else {
				CGLog.Warning("CANNOT FIND PopupManager");
			}
			if (msm != null) {
                msm.gameStarted();
			}
			this.moveOut(true);
		} else {
			// Uses the map scene's own energy popup when one exists; otherwise a standalone
			// stamina popup is made.
			if (msm != null) {
				msm.setEnergyPopupVisible(true);
			} else  {
				StaminaPopup p = StaminaPopup.MakeStaminaPopup();
				if (p == null) return;
			}
			// The shortage is logged with the 1-based stage number, the same number the popup
			// shows.
			string stageText = "Stage_" + (mData.getIndex()+1).ToString();
			EventLogManager.sharedManager.saveEvent(EEventType.NotEnoughStamina, stageText, 1);
		}
	}
	
	// ================================================================================================
	void cancelButtonClicked() {
		MapSceneManager msm = (MapSceneManager)FindObjectOfType(typeof(MapSceneManager));
		// In the map scene, MapSceneManager closes the popup; anywhere else the popup moves itself
		// out.
		if (msm != null) {
			msm.startButtonMoveOut(false);
		} else {
			moveOut(true);
		}
	}
}
