/*
 * Finds the lowest-indexed wicked stage that is unlocked but not yet cleared, then sets up the
 * single select button with that stage and the number of such stages; the button is hidden when
 * there are none. Selecting a stage readies the game, creates the start popup once and puts the
 * plate in its ready state. startButtonMoveOut closes the popup, resumes the plate, and then
 * either loads the game scene or ends the plate's sprite move.
 */
using UnityEngine;
using System.Collections.Generic;

public class WickedStageManager : MonoBehaviour {

	public WickedStageSelectButton mapButton; 
	/// <summary>
	/// -1 means no unlocked, uncleared stage has been found.
	/// </summary>
	private int mIndex = -1;
	private MapData mData, currentMapData;
	private MapPlateDraggable plate;
	public WickedStageGameStartPopup popupSample;
	private WickedStageGameStartPopup startPopup;
	public UIPanel itemUIPanel;

	void Start () 
	{
		Debug.Log("WickedStageManager::Start");
		mIndex = -1;

		plate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;

		int calc_unlock_unclear_count = 0;
		List<MapData> temp = GameDataManager.Instance.getAllWickedStageMapData();
		// Suppose stages 4, 6 and 5 are unlocked and maxCleared is 3: the count becomes 3 and
		// mIndex becomes 4.
		foreach ( MapData data in temp){
			if( data.isUnlocked && data.getIndex() > GameDataManager.Instance.maxClearedWickedStageIndex ){
				calc_unlock_unclear_count++;
				if (mIndex == -1){
					mIndex = data.getIndex();
				}
				else if (data.getIndex() < mIndex){
					mIndex = data.getIndex();
				}
			}
		}
		
		if( mIndex != -1 )
		{
			mData = GameDataManager.Instance.getWickedStageMapData( mIndex );
			makeStageButton( mData  , mIndex, calc_unlock_unclear_count );
		}
		else 
		{
			mData = null;
			makeStageButton( mData  , mIndex, calc_unlock_unclear_count );
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	private void makeStageButton( MapData _m, int _index, int _unclearUnlockStageCount )
	{
		if( _m != null )
		{
			mapButton.gameObject.SetActive(true);
			mapButton.name = "WICKED STAGE INDEX:" + _m.getIndex().ToString() + "/" + _m.getChapter().ToString() + "-" + _m.getLevel().ToString();
			mapButton.setDatas(_m, _unclearUnlockStageCount );
		}
		else 
		{
			mapButton.name = "WICKED STAGE INDEX not exist";
			mapButton.setDatas(null, 0);
			mapButton.gameObject.SetActive(false);
		}
	}

	public void mapSceneSelected( MapData _m )
	{
		currentMapData = _m;
		makeStartPopup();

		plate.gameReady();
	}

	private void makeStartPopup()
	{
		EGameEntranceType entranceType = EGameEntranceType.LatestStageOnMap;
		// currentMapData must not be null here. A stage at or below the highest cleared index is
		// entered as a retry.
		if (currentMapData.getIndex() <= GameDataManager.Instance.maxClearedWickedStageIndex) {
			entranceType = EGameEntranceType.RetryAlreadyCleared;
		}
		GameManager.Instance.readyGame(currentMapData.getChapter(),currentMapData.getLevel(),entranceType,true);

		// readyGame runs on every selection, but a popup is created only when none is open;
		// startButtonMoveOut clears the reference so that the next selection builds a new one.
		if( startPopup == null )
		{
			GameObject go = NGUITools.AddChild( itemUIPanel.gameObject, popupSample.gameObject );
			startPopup = go.GetComponent<WickedStageGameStartPopup>();

			if( startPopup != null )
			{
				startPopup.setMapData(currentMapData);
			}
		}

	}

	public void mapSceneUnselected()
	{
		currentMapData = null;
		startButtonMoveOut(false);
	}

	public void startButtonMoveOut( bool _isSceneEnd )
	{
		if( startPopup != null )
		{
			startPopup.moveOut(true);
			startPopup = null;
		}

		plate.gameResume();

		// true starts the game and loads the "game" scene; false only ends the plate's sprite
		// move.
		if( _isSceneEnd )
		{
			moveScene();
		}
		else
		{
			plate.spriteMoveEnded();
		}

	}

	public void gameStarted()
	{
		plate.gameReady();
	}

	private void moveScene()
	{
		GameManager.Instance.startGame();
		SceneTransformManager.moveScene("game");
	}

	private void startBGOutEnded()
	{
		plate.gameResume();
	}
}
