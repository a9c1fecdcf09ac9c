/*
 * Shows the end-of-stage result popup. setPopup must run first, because it caches the effect
 * manager and the success flag that the other methods read. It fills the stage title, sends
 * analytics events, and shows either the fail group with the unmet goal or the success group with
 * a delayed star animation. On success the retry and next buttons stay off-screen until the
 * collect button restores them and plays the coin reward, and closing without collecting adds the
 * reward directly before returning to the map. The retry handlers prepare the same stage again and
 * spawn a start popup.
 */
using UnityEngine;
using System.Collections.Generic;
using FiveRocksUnity;

public class ResultPopup : PopupNormalBig
{
	public GameStartPopup gStartPopupSample;
	public WickedStageGameStartPopup gWickedStageStartPopupSample;
	
	public StageRankPopup stageRankPopupSample;


	public MissionTargetObject missionTargetSample;

	public UILabel scoreTitleLabelFail;
	public UILabel scoreTitleLabelSuc;

	




	// 사용자의 실제 해상도에 따라 창의 밝기가 다르므로 포인터일 필요가 있다
	public UISprite bg;


	// 성공했을 때 보여주는 오브젝트들
	public GameObject successObject;
	public GameObject failObject;
	public UILabel successScoreLabel;
	public UILabel failScoreLabel;
	public UIButton collectButton;
	public UIButton successRetryButton;
	public UIButton successNextButton;
	
	// 실패했을 때 보여주는 오브젝트들
	public UISprite reasonSprite;
	public UILabel reasonValueLabel;
	public UILabel reasonDescLabel;
	
	public UISprite[] starSprites;
	public UISprite[] backStarSprites;
	public UIButton backButton;
	public UILabel stageLabel;
	public UILabel expLabel;
	public UISprite moneyBackSprite;
	public UILabel moneyLabel;

	/// <summary>
	/// Set by setPopup; closeButtonTouched reads it to decide whether a reward can still be owed.
	/// </summary>
	bool isSucceeded;

	GameSceneEffectManager	effectMgr;
	/// <summary>
	/// Becomes true in collectButtonTouched so that closeButtonTouched does not add the reward a
	/// second time.
	/// </summary>
	bool isCompleteCollectCoin = false;
	#region COVER OF ARRIVING RESULT

	private void shallowDestroy(GameObject _go)	// 삭제하진 않지만 원점으로부터 너무 멀어져서 보이지 않게 설정
	{
		// Each move must be undone by restoreRemovedObject exactly once; moving an object twice
		// leaves it 4000 units away.
		_go.transform.localPosition += new Vector3(0f, 2000f, 0f);
	}

	private void restoreRemovedObject(GameObject _go)
	{
		_go.transform.localPosition += new Vector3(0f, -2000f, 0f);
	}

	#endregion

	#region POPUP INIT
	// ResultScene에서 호출된다
	public void setPopup(bool _isSucceeded)
	{
		effectMgr = GameSceneEffectManager.Instance;
		
		isSucceeded = _isSucceeded;

		// 스테이지 숫자 표기
		int stageIndex = GameManager.mapData.getIndex() + 1;
		
		// mapData's index is zero-based, so index 4 turns "##" in the localized stage text into 5.
		string stgStr = Localization.Get("stage");
		stgStr = stgStr.Replace("##", stageIndex.ToString());

		// Wicked stages replace the numbered title with their own text.
		if(GameManager.mapData.getStageType() == EStageType.WickedStage)
		{
			stgStr = Localization.Get("wickedstage_title");
		}

		stageLabel.text = stgStr;
		LogManager.Log("setPopup 1. stageString set");

		// 자원 표기
		int rewardMoney = GameManager.Instance.rewardMoney;
		// With no reward the money label is hidden; otherwise its text is blanked until
		// collectButtonTouched writes the amount.
		if(rewardMoney <= 0)
		{

				moneyLabel.alpha = 0f;
		}
		else
		{
				
			moneyLabel.text = "";
		}
		LogManager.Log("setPopup 2. exp and moneyLabel set");
		
		if(_isSucceeded == false)	// failed
		{
			FlurryLogManager.sharedManager.logGameFailEvent(GameManager.mapData.getIndex() + 1, GameManager.mapData.getStageType());
			int stageNum = (GameManager.mapData.getIndex() + 1);
			
			// Wicked stages log the zero-based index, while other stages log the one-based stage
			// number.
			if(GameManager.mapData.getStageType() == EStageType.WickedStage)
			{
				FiveRocksUnity.FiveRocks.TrackEvent("WickedStage", "GameResult", GameManager.mapData.getIndex().ToString(), "FAIL" , 0);
			}
			else
			{
				FiveRocksUnity.FiveRocks.TrackEvent("Stage", "GameResult", (stageNum).ToString(), "FAIL" , 0);
			}

			GameSceneTargetManager gtm = GameSceneTargetManager.Instance;
			if(gtm != null)
			{
				int value;
				int maxValue;
				
				// Fills the current and target values that the reason display shows.
				gtm.setValues(out value, out maxValue);
				
				this.setReasonObjects(value, maxValue);
			}
			else	// 혹시나 발생할 상황에 대비
			{
				reasonValueLabel.text = "ERROR";
				reasonSprite.alpha = 0f;
			}
			
			reasonDescLabel.text = Utility.modeString(GameManager.mapData, false, true); 
			LogManager.Log("setPopup 3-1. Game Failed");

			// On failure the success group is both moved off-screen and deactivated.
			shallowDestroy(this.successObject);
			LogManager.Log("setPopup 3-2. remove success set");
			this.successObject.SetActive(false);
			this.failObject.SetActive(true);
		}
		else						// succeeded
		{
			FlurryLogManager.sharedManager.logGameSuccessEvent(GameManager.mapData.getIndex() + 1, GameManager.mapData.getStageType());

			int stageNum = (GameManager.mapData.getIndex() + 1);

			if(GameManager.mapData.getStageType() == EStageType.WickedStage)
			{
				FiveRocksUnity.FiveRocks.TrackEvent("WickedStage", "GameResult", GameManager.mapData.getIndex().ToString(), "SUCCESS" , 0);
			}
			else
			{
				FiveRocksUnity.FiveRocks.TrackEvent("Stage", "GameResult", (stageNum).ToString(), "SUCCESS" , 0);
				FiveRocksUnity.FiveRocks.TrackEvent("SCORE", (stageNum).ToString(),
			                                                         GameManager.Instance.getScore().ToString()
			                                                         ,null, 0);
			}
			LogManager.Log("setPopup 4-1. Game Succeeded");

			this.successObject.SetActive(true);
			this.failObject.SetActive(false);
			LogManager.Log("setPopup 4-2. remove fail set");


			int sCount = GameManager.mapData.starCount(GameManager.Instance.getScore());

			FlurryLogManager.sharedManager.logStarEvent(sCount, GameManager.mapData.getIndex() + 1);
			LogManager.Log("setPopup 4-3. get star count : " + sCount.ToString());
			
			LogManager.Log("setPopup 4-4. star alpha 0");


			// Retry and next stay off-screen until collectButtonTouched moves them back.
			shallowDestroy(this.successRetryButton.gameObject);
			shallowDestroy(this.successNextButton.gameObject);

			isCompleteCollectCoin = false;
			// Stars appear 0.3 seconds after the popup is set; the score titles are set after 0.06
			// seconds in both outcomes.
			this.Invoke("showStarAnimation", 0.3f);
		}

		this.Invoke("setScoreTitleLate", 0.06f);
		
		LogManager.Log("setPopup 5. set success label");
		
		successScoreLabel.text = GameManager.Instance.getScore().ToString();
		// Both score labels get the same score, so whichever group is active shows it.
		failScoreLabel.text = successScoreLabel.text;
		LogManager.Log("setPopup 6. set Score label");

		GameSceneSound.Instance.stopBGM();
	}

	private void setScoreTitleLate()
	{
		string sd = Localization.Get("score_ui");
		this.scoreTitleLabelSuc.text = sd.Replace("##", string.Empty);
		this.scoreTitleLabelFail.text = sd.Replace("##", string.Empty);
	}

	private void setReasonObjects(int _currentValue, int _maxValue)
	{
		int currentValue = _currentValue;
		int maxValue = _maxValue;
		EGameSuccessType fst = GameManager.mapData.firstSuccessType;

		// If the stage's first goal was met, the failure is reported against score instead: the
		// current score against the limit getScoreLimit gives for the stars that score earned.
		if(fst != EGameSuccessType.None && GameManager.Instance.getIsSucceeded(fst))
		{
			currentValue = GameManager.Instance.getScore();
			int myResultStar = GameManager.mapData.starCount(currentValue);
			maxValue = GameManager.mapData.getScoreLimit(myResultStar);
			fst = EGameSuccessType.OverScore;
		}

		// For mission goals the single value label is replaced by one target object per mission
		// checker, each showing how many are still missing; e.g. a maximum of 20 with 12 done
		// shows 8.
		if(fst == EGameSuccessType.AchieveMission)
		{
			Color c = reasonValueLabel.color;
			UIFont uiFont = reasonValueLabel.font;

			reasonValueLabel.alpha = 0f;
			reasonSprite.alpha = 0f;
			
			List<GameMissionChecker> missions = GameManager.Instance.allMissionCheckers;
			int missionCellCount = 0;
			int totalMissionCount = 0;
			foreach(GameMissionChecker gmc in missions)
			{
				ETileColor color = gmc.checkTileColor;
				
				GameObject missionPrefab = NGUITools.AddChild(this.popupObject, missionTargetSample.gameObject);
				MissionTargetObject mto = missionPrefab.GetComponent<MissionTargetObject>();
				if(mto == null)
					continue;
				
				mto.targetColor = color;		// 타일 이미지가 정해질 것이다
				mto.addDepth(60);
				// Cells are placed 80 units apart starting at x -80, so three missions sit at -80,
				// 0 and 80.
				float xpos = -80f + (missionCellCount++ * 80f);
				float ypos = -40f;
				mto.transform.localPosition = new Vector3(xpos, ypos, 0f);
				mto.count = gmc.maxCount - gmc.currentCount;		// 카운트 숫자 채우기
				totalMissionCount += mto.count;
				mto.checkSprite.width = 40;
				mto.checkSprite.height = 45;						// 체크 숫자 키우기
				mto.checkSprite.depth = reasonSprite.depth;
				
				// 색상정보 초기화
				mto.countLabel.font = uiFont;
				// Count labels copy the reason label's font, color, size and depth so that they
				// match it.
				mto.countLabel.color = c;
				mto.countLabel.fontSize = reasonValueLabel.fontSize;
				mto.countLabel.depth   = reasonValueLabel.depth;
				mto.countLabel.effectStyle = UILabel.Effect.None;
			}

			if(GameManager.mapData.getStageType() != EStageType.WickedStage)
			{
				int stageNum = (GameManager.mapData.getIndex() + 1);
				FiveRocksUnity.FiveRocks.TrackEvent("BALANCING", "FailTarget", stageNum.ToString(), totalMissionCount.ToString(), 0);
			}
		}
		else
		{
			// e.g. 3 of 10 shows "3/10".
			reasonValueLabel.text = currentValue.ToString() + "/" + maxValue.ToString();

			if(GameManager.mapData.getStageType() != EStageType.WickedStage)
			{
				int stageNum = (GameManager.mapData.getIndex() + 1);
				FiveRocksUnity.FiveRocks.TrackEvent("BALANCING", "FailTarget", stageNum.ToString(), currentValue.ToString(), 0);
			}
		}
		
		string reasonSpriteName = string.Empty;
		int width = 0;
		int height = 0;
		switch(fst)
		{
			
		case EGameSuccessType.OverScore:
			reasonSpriteName = "target_score";
			width = 50;
			height = 40;
			break;
		case EGameSuccessType.KillEveryMonster:
			reasonSpriteName = "game_ui_target_shadow_image";
			width = 32;
			height = 30;
			break;
		case EGameSuccessType.ShootDwarf:
			reasonSpriteName = "game_ui_target_dwarf_image";
			break;
		case EGameSuccessType.BreakMirror:
			reasonSpriteName = string.Empty;
			break;
		}
		
		reasonSprite.spriteName = reasonSpriteName;
		// Types given no size here take the sprite's native size, and types missing from the
		// switch also get an empty sprite name.
		if(width == 0 || height == 0)
		{
			reasonSprite.MakePixelPerfect();
		}
		else
		{
			reasonSprite.width = width;
			reasonSprite.height = height;
		}
	}

	private void showStarAnimation()
	{
		int sCount = GameManager.mapData.starCount(GameManager.Instance.getScore());

		// Needs at least three star sprites; e.g. with two stars earned, the first two get an
		// effect and the third is dimmed to 0.1 alpha.
		for(int i=0;i<3;++i)
		{
			if(i+1 > sCount)
			{
				starSprites[i].alpha = 0.1f;
				continue;
			}

			// The star's position is relative to the popup, so the popup's own local position is
			// added to it.
			Vector3 sPos = starSprites[i].transform.localPosition + base.gameObject.transform.localPosition;
			effectMgr.makeEffectObj(effectMgr.objResultStar, sPos, effectMgr.gameObject, true);
		}

		GameSceneSound.Instance.playSound(EGameSceneSound.ResultStarAppear);
	}
	#endregion

	#region MONEY COLLECT

	void collectButtonTouched()
	{
		// Set first, so that a later close does not add the reward again.
		this.isCompleteCollectCoin = true;
		GameSceneSound.Instance.playSound(EGameSceneSound.CoinCollection);

		this.restoreRemovedObject(this.successRetryButton.gameObject);
		this.restoreRemovedObject(this.successNextButton.gameObject);

		this.shallowDestroy(this.collectButton.gameObject);
		moneyLabel.alpha = 1f;
		
		int gold = GameManager.Instance.rewardMoney;
		// A zero reward still shows "+0" and plays the effect.
		if(gold >= 0)
		{
			moneyLabel.text = "+" + gold.ToString();
			// The effect spot is the money background's position in the popup, shifted 60 units
			// right and 60 units up.
			Vector3 goldWorldPos = this.moneyBackSprite.transform.localPosition + base.gameObject.transform.localPosition + new Vector3(60f, 60f, 0f);
			effectMgr.ShowEffect(effectMgr.collectMoney, goldWorldPos);
			MoneyAniManager.instance.addCoinWithAnimation(this.moneyBackSprite.transform.localPosition, gold, false);
		}
	}
	
	void nextButtonTouched()
	{
		SceneTransformManager.moveScene("map");
	}
	#endregion

	#region BUTTON EVENT
	public void closeButtonTouched()
	{
		if(this.isSucceeded)	// 성공한 경우
		{
			if(this.isCompleteCollectCoin == false)
			{
				// Without collecting, the reward goes straight to the user's money so it is not
				// lost; a failed stage adds nothing.
				int reward = GameManager.Instance.rewardMoney;

				UserDataManager.Instance.addMoney(reward);
			}


		}
		SceneTransformManager.moveScene("map");
	}

	private void retryWhenSuccessButtonTouched()
	{
		// Clears the game manager's listeners and marks this popup for destruction before the
		// stage is readied again.
		GameManager.Instance.clearGameManagerListenerList();
		willBeDestroyed = true;

		MapData currentMap = GameManager.Instance.getCurrentMapData();
		// Wicked stages ready the game with true and get their own start popup; other stages get
		// the normal start popup plus a rank popup.
		if(currentMap.getStageType() == EStageType.WickedStage)
		{
			GameManager.Instance.readyGame(true);

			GameObject wickedPopupGO = NGUITools.AddChild(UIPanelFinder.Panel.gameObject, gWickedStageStartPopupSample.gameObject);
			WickedStageGameStartPopup wickedPopup = wickedPopupGO.GetComponent<WickedStageGameStartPopup>();
			if(wickedPopup != null)
			{
				wickedPopup.setMapData(currentMap);
			}
		}
		else
		{
			GameManager.Instance.readyGame(false);

			GameObject startPopupGO = NGUITools.AddChild(UIPanelFinder.Panel.gameObject, gStartPopupSample.gameObject);
			GameStartPopup startPopup = startPopupGO.GetComponent<GameStartPopup>();
			if(startPopup != null)
			{
				startPopup.setMapData(GameManager.mapData);
			}

			// The rank popup sample is linked to the new start popup before the rank popup is
			// spawned from it.
			stageRankPopupSample.popupMain = startPopup;
			GameObject rankPopupGO = NGUITools.AddChild(UIPanelFinder.Panel.gameObject, stageRankPopupSample.gameObject);
			StageRankPopup rankPopup = rankPopupGO.GetComponent<StageRankPopup>();
			if(rankPopup != null)
			{
				rankPopup.setStageIndex(GameManager.mapData.getIndex());
			}
		}
	}

	private void retryWhenFailButtonTouched()
	{
		// Retries after failure and after success take the same path.
		retryWhenSuccessButtonTouched();
	}
	#endregion
}
