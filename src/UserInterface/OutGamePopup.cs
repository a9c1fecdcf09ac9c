/*
 * Popup shown when the player leaves a stage in progress. It displays the stage's goal icon and
 * mode text. Its buttons either restart the stage through a fresh start popup, quit to the map, or
 * slide the popup away.
 */
using System;
using UnityEngine;

public class OutGamePopup : PopupSideAppear
{
	public UISprite modeSprite;
	
	public UILabel goalLabel;
	
	public GameStartPopup gStartPopupSample;
	public WickedStageGameStartPopup gWickedStageStartPopupSample;

	public StageRankPopup stageRankPopupSample;
	
	/// <summary>
	/// The icon name is built from the first success type. Score and mission share one icon, an
	/// unlisted type leaves only the "target_" prefix, and a boss stage (bossID ≥ 0) replaces the
	/// name with target_boss_1.
	/// </summary>
	protected override void initPopup()
	{
		base.initPopup();
		
		EGameSuccessType firstGoal = GameManager.mapData.firstSuccessType;
		string spriteName = "target_";
		switch(firstGoal)
		{
		case EGameSuccessType.OverScore:
		case EGameSuccessType.AchieveMission:
			spriteName += "score";
			break;
		case EGameSuccessType.ShootDwarf:
			spriteName += "dwarf";
			break;
		case EGameSuccessType.KillEveryMonster:
			spriteName += "shadow";
			break;
		}

		if(GameManager.mapData.bossID >= 0)
			spriteName = "target_boss_1";
		
		string modeText = Utility.modeString(GameManager.mapData, true, true);
		goalLabel.text = modeText;
		
		if(spriteName.Equals(string.Empty) == false)
			modeSprite.spriteName = spriteName;
		
		modeSprite.MakePixelPerfect();
	}
	
	/// <summary>
	/// Ends the current game, clears its listeners, marks this popup for destruction and readies a
	/// new game. Wicked stages get their own start popup fed with the current map data; other
	/// stages get a standard start popup plus a rank popup.
	/// </summary>
	public void popupRetryClicked()
	{
		GameManager.Instance.exitGame();
		GameManager.Instance.clearGameManagerListenerList();
		willBeDestroyed = true;
		
		MapData cMapData = GameManager.Instance.getCurrentMapData();
		if(cMapData.getStageType() == EStageType.WickedStage)
		{
			GameManager.Instance.readyGame(true);
			
			GameObject popupObject 
				= NGUITools.AddChild(UIPanelFinder.Panel.gameObject, gWickedStageStartPopupSample.gameObject);
			WickedStageGameStartPopup popup =popupObject.GetComponent<WickedStageGameStartPopup>();
			if(popup != null)
			{
				popup.setMapData(cMapData);
			}
		}
		else
		{
			GameManager.Instance.readyGame(false);
			
			GameObject popupObject 
				= NGUITools.AddChild(UIPanelFinder.Panel.gameObject, gStartPopupSample.gameObject);
			GameStartPopup popup =popupObject.GetComponent<GameStartPopup>();
			if(popup != null)
			{
				popup.setMapData(GameManager.mapData);
			}

			// Assigned on the sample before it is cloned, so the new rank popup starts with a
			// reference to the start popup just created.
			stageRankPopupSample.popupMain = popup;

			GameObject popupObject2
			= NGUITools.AddChild(UIPanelFinder.Panel.gameObject, stageRankPopupSample.gameObject);
			StageRankPopup popup2 =popupObject2.GetComponent<StageRankPopup>();
			if(popup2 != null)
			{
				popup2.setStageIndex(GameManager.mapData.getIndex());
			}
		}
	}
	
	public void popupOKClicked()
	{
		GameManager.Instance.exitGame();
		SceneTransformManager.moveScene("map");
	}
	
	/// <summary>
	/// Unlike the other two buttons, this one leaves GameManager untouched and only moves the popup
	/// out.
	/// </summary>
	public void closeButtonClicked()
	{
		moveOut(true);
	}
}
