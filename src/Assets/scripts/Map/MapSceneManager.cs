/*
 * Coordinates stage selection on the map. Picking a stage prepares the game session, spawns the
 * start and stage-rank popups under the side panel, and pauses the plate with gameReady.
 * Unselecting or ending the scene removes the start popup and resumes the plate. The stamina popup
 * follows the same pause and resume pattern.
 */
using UnityEngine;

public class MapSceneManager : MonoBehaviour {
    float moveTime;
	void Start () {
	    moveTime = 0.34f;
        // Later handlers call plate without null checks, so a MapPlateDraggable must exist in the
        // scene at Start.
        plate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
	}
	

    MapData currentMapData = null;
    MapPlateDraggable plate = null;

    /// <summary>
    /// Order matters: makeStartPopup must run first, since makeStageRankPopup hands startPopup to
    /// the rank popup sample.
    /// </summary>
    public void mapSceneSelected(MapData _m)
    {
        currentMapData = _m;

        makeStartPopup();
        makeStageRankPopup();

        plate.gameReady();
    }
    StaminaPopup staminaPopup = null;
    
    

    // 레벨업 팝업 샘플.
    public LevelUpPopup lPopupSample;
    LevelUpPopup lvUpPopup = null;
    
    // 스타트 팝업 샘플
    public GameStartPopup popupSample;
    GameStartPopup startPopup = null;

    // 우 사이드 버튼 컨테이너.
    public UIPanel itemUIPanel;

    private void makeStartPopup()
    {
        EGameEntranceType _entranceType = EGameEntranceType.LatestStageOnMap;
        // Example: with maxReachedIndex 5, stage index 3 enters as AlreadyCleared and index 5 as
        // LatestStageOnMap.
        if (currentMapData.getIndex() < GameDataManager.Instance.maxReachedIndex)
        {
            _entranceType = EGameEntranceType.AlreadyCleared;
        }
        GameManager.Instance.readyGame(currentMapData.getChapter(), currentMapData.getLevel(), _entranceType, false);

        // readyGame runs on every selection, but a popup is spawned only when none is open, and
        // setMapData is applied only to a new one.
        if (startPopup == null)
        {
            GameObject _go = NGUITools.AddChild(itemUIPanel.gameObject, popupSample.gameObject);
            startPopup = _go.GetComponent<GameStartPopup>();

            if (startPopup != null)
            {
                startPopup.setMapData(currentMapData);
            }
        }

    }

	public StageRankPopup stageRankPopupSample;
    StageRankPopup stageRankPopup = null;
    private void makeStageRankPopup()
    {
        if (stageRankPopup == null)
        {
			stageRankPopupSample.popupMain = startPopup;
            GameObject _go = NGUITools.AddChild(itemUIPanel.gameObject, stageRankPopupSample.gameObject);
            stageRankPopup = _go.GetComponent<StageRankPopup>();

            if (stageRankPopup != null)
            {
                stageRankPopup.setStageIndex(currentMapData.getIndex());
            }
        }
    }
    
    
    // 맵 바깥쪽 터치한 경우, 뒤로가기 버튼이 포커싱 된 경우. 실행.
    public void mapSceneUnselected()
    {
        currentMapData = null;

        startButtonMoveOut(false);
    }

    // 스타트 버튼을 없앰. (해당 함수가 호출(인스턴스 소멸)되고 난 뒤 MapPlateDraggable 에서 맵 아웃 연출을 하게 됨.)
    public void startButtonMoveOut(bool _isSceneEnd)
    {
        if (startPopup != null)
        {
            startPopup.moveOut(true);
            // Clearing the reference lets the next selection build a fresh popup.
            startPopup = null;
        }
		plate.gameResume();

        if (_isSceneEnd)
        {
            moveScene();
        }
    }
    public void gameStarted()
    {
        // 3X3 카메라 버그 해결을 위하여 아래의 코드를 추가.
        plate.gameReady();
    }
    void moveScene()
    {
        GameManager.Instance.startGame();
        SceneTransformManager.moveScene("game");
    }

    // 맵에서 다시 게임을 시작하는 경우에만 실행됨
    void startBGOutEnded()
    {
        plate.gameResume();
    }
    
    /// <summary>
    /// Showing pauses the plate only when no stamina popup exists, and hiding resumes it only when
    /// one does, so repeated calls do nothing. HeartManager's flag is set to the requested value
    /// either way.
    /// </summary>
    public void setEnergyPopupVisible(bool _value)
    {
        if(_value && staminaPopup == null)
        {
            staminaPopupAppear();
            plate.gameReady();
        }
        else if(!_value && staminaPopup != null) {
            plate.gameResume();
            staminaPopup.moveOut(true);
            staminaPopup = null;
        }
        HeartManager heartManager = FindObjectOfType(typeof(HeartManager)) as HeartManager;
        if(heartManager != null)
        {
            heartManager.isShowing = _value;
        }
    }

    void staminaPopupAppear()
    {
        if(staminaPopup != null)
        {
            return;
        }
        
        staminaPopup = StaminaPopup.MakeStaminaPopup();
    }
}
