/*
 * Runs the step-by-step tutorial for the current map. Awake loads the map's tutorial steps,
 * skipping wicked stages, and sets the status to Ready only if steps exist. tutorialStart goes
 * back to step 0. Each tutorialNext destroys the current layer and builds the next one from the
 * prefab chosen by the step's data type. After the last step, tutorialEnd hides the shades and
 * resets the time scale. Game code reports shots, matches and finished moves back to this class.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileTutorialManager : MonoBehaviour {

	public UISprite gameShade;
	public UISprite uiShade;
	
	private UIPanel uiPanel;

	/// <summary>
	/// Prefabs are indexed by the integer value of ETutorialDataType, so the list order must match
	/// the enum.
	/// </summary>
	public List<TutorialLayer> layerSampleList;
	private List<TutorialData> tutorialDataList;
	/// <summary>
	/// tutorialEnd sets this to -1, and tutorialNext does not increment it from that value.
	/// </summary>
	private int currentTutorialIndex;
	
	private TutorialLayer currentTutorialLayer;
	
	private ETutorialStatus mTutorialStatus;
	public ETutorialStatus tutorialStatus{
		get{return mTutorialStatus;}
	}

	void Awake () {
		uiPanel = UIPanelFinder.Panel;
	
		EStageType type = GameManager.mapData.getStageType();
		// Wicked stages never get a tutorial, and the shades are left untouched.
		if(type == EStageType.WickedStage){
			mTutorialStatus = ETutorialStatus.NotExist;
			return;
		}
		
		int mapIndex = GameManager.mapData.getIndex();
		tutorialDataList = GameDataManager.Instance.getTutorialDataList(mapIndex);
		if(tutorialDataList == null || tutorialDataList.Count <= 0){
			mTutorialStatus = ETutorialStatus.NotExist;
		}else{
			// The shades are enabled but fully transparent here, and each layer receives them in
			// makeTutorialLayer.
			gameShade.gameObject.SetActive(true);
			gameShade.alpha = 0f;
			
			uiShade.gameObject.SetActive(true);
			uiShade.alpha = 0f;
		
			mTutorialStatus = ETutorialStatus.Ready;
		}
	}
	
	public bool tutorialStart(){
		if(mTutorialStatus != ETutorialStatus.Ready){
			return false;
		}
		
		currentTutorialIndex = 0;
		// Returns false if the first layer can't be built, and the status then stays Ready.
		return tutorialProceed();
	}

	private bool tutorialProceed(){
		// The old layer is removed before any checks, so a call past the last step still clears
		// it.
		if(currentTutorialLayer != null){
			Destroy(currentTutorialLayer.gameObject);
		}
		if(tutorialDataList == null || tutorialDataList.Count <= 0){
			return false;
		}
		// Past the last step the tutorial ends, and the Completed status then blocks
		// tutorialStart.
		if(currentTutorialIndex >= tutorialDataList.Count){
			tutorialEnd();
			return false;
		}
		
		TutorialData _data = tutorialDataList[currentTutorialIndex];
		TutorialLayer _layer = makeTutorialLayer(_data);
		if(_layer == null){
			return false;
		}
		currentTutorialLayer = _layer;
		return true;
	}
	
	public void changeTimeStatus(bool _pause){
		// Pausing sets Time.timeScale to 0, which freezes scaled-time updates until this is called
		// with false or the tutorial ends.
		if(_pause){
			mTutorialStatus = ETutorialStatus.Paused;
			Time.timeScale = 0f;
		}else{
			mTutorialStatus = ETutorialStatus.Processing;
			Time.timeScale = 1f;
		}
	}
	
	private void tutorialEnd(){
		mTutorialStatus = ETutorialStatus.Completed;
		Time.timeScale = 1f;
		
		gameShade.gameObject.SetActive(false);
		uiShade.gameObject.SetActive(false);
		
		currentTutorialIndex = -1;
	}

	private TutorialLayer makeTutorialLayer(TutorialData _data){
		if(_data == null){
			return null;
		}
		GameObject _layer = layerSampleList[(int)_data.dataType].gameObject;
		// isUsingUIPanel places the copy under the UI panel found in Awake; otherwise it goes
		// under this object.
		GameObject parent = (_data.isUsingUIPanel)? uiPanel.gameObject : gameObject;
		GameObject _obj = NGUITools.AddChild(parent, _layer);
		
		if(_obj == null){
			return null;
		}
		
		TutorialLayer _tutorialLayer = _obj.GetComponent<TutorialLayer>();
		if(_tutorialLayer == null){
			return null;
		}
		
		// A guide step also builds a dialogue layer from the same data by a recursive call and
		// links it to the guide. That dialogue is never stored in currentTutorialLayer.
		if(_data.dataType == ETutorialDataType.Guide && _tutorialLayer.GetType() == typeof(TutorialGuideLayer)){
			TutorialData _dialogueData = new TutorialData(_data, ETutorialDataType.Dialogue);
			TutorialLayer _dialogue = makeTutorialLayer(_dialogueData);
			if(_dialogue != null && _dialogue.GetType() == typeof(TutorialDialogueLayer)){
				TutorialGuideLayer _guide = _tutorialLayer as TutorialGuideLayer;
				TutorialDialogueLayer _diag = _dialogue as TutorialDialogueLayer;
				_guide.dialogueLayer = _diag;
			}
		}
		
		if(_tutorialLayer.GetType() == typeof(TutorialDialogueLayer)){
			// The dialogue starts inactive, and showDialogueLate turns it on and sets its text
			// after a 0.08 delay.
			_tutorialLayer.gameObject.SetActive(false);
			this.Invoke("showDialogueLate", _tutorialLayer, 0.08f);
		}
		
		_tutorialLayer.setShade(gameShade, uiShade);
		_tutorialLayer.setTutorialData(_data);
		_tutorialLayer.manager = this;
		return _tutorialLayer;
	}
	
	private void showDialogueLate(TutorialDialogueLayer _dialogue){
		if(_dialogue != null){
			if(!_dialogue.gameObject.activeSelf){
				_dialogue.gameObject.SetActive(true);
			}
			if(_dialogue.GetType() == typeof(TutorialDialogueLayer)){
				_dialogue.setTextLate();
			}
		}
	}

	public bool tutorialNext(){
		if(currentTutorialIndex >= 0){
			currentTutorialIndex++;
		}
		return tutorialProceed();
	}

	/// <summary>
	/// A shot only releases a bomb-shoot layer whose data type is BombShoot. BombMake layers wait
	/// for blockMatched instead.
	/// </summary>
	public void bombShooted(){
		if(currentTutorialLayer != null && currentTutorialLayer.GetType() == typeof(TutorialBombShootLayer)){
			TutorialBombShootLayer _currentTutorialLayer = (TutorialBombShootLayer)currentTutorialLayer;
			if(currentTutorialLayer.dataType == ETutorialDataType.BombShoot){
				_currentTutorialLayer.isPlayingAnimation = false;
			}
		}
	}
	
	public void blockMatched(){
		if(currentTutorialLayer != null && currentTutorialLayer.GetType() == typeof(TutorialBombShootLayer)){
			TutorialBombShootLayer _currentTutorialLayer = (TutorialBombShootLayer)currentTutorialLayer;
			if(currentTutorialLayer.dataType == ETutorialDataType.BombMake){
				_currentTutorialLayer.isPlayingAnimation = false;
			}
		}
	}
	
	/// <summary>
	/// Any bomb-shoot layer moves on to the next step once a move finishes, whatever its data type.
	/// </summary>
	public void blockMoveEnded(){
		if(currentTutorialLayer != null && currentTutorialLayer.GetType() == typeof(TutorialBombShootLayer)){
			tutorialNext();
		}
	}
	
	public Tile holdedTile{
		get{
			// Returns null unless the current layer's exact type is TutorialBombShootLayer, so
			// subclasses don't count.
			if(currentTutorialLayer == null){
				return null;
			}
			if(currentTutorialLayer.GetType() != typeof(TutorialBombShootLayer)){
				return null;
			}
			
			TutorialBombShootLayer _currentTutorialLayer = (TutorialBombShootLayer)currentTutorialLayer;
			
			return _currentTutorialLayer.holdedTile;
		}
	}
	
	public Tile targetTile{
		get{
			if(currentTutorialLayer == null){
				return null;
			}
			if(currentTutorialLayer.GetType() != typeof(TutorialBombShootLayer)){
				return null;
			}
			
			TutorialBombShootLayer _currentTutorialLayer = (TutorialBombShootLayer)currentTutorialLayer;
			
			return _currentTutorialLayer.targetTile;
		}
	}
}
