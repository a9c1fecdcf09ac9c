/*
 * Shows the progress toward the level's success condition (score stars, monsters, dwarfs, missions
 * or mirrors left) and keeps it current by listening to GameManager events. Only the handlers
 * matching successTargetType change anything; every other listener callback returns early or is
 * empty. The listener is added in Start for OverScore, and through targetEnabled for the other
 * types, which also slides the panel between its scene position and a spot 600 units higher. Start
 * seeds the display once, by calling addScore(0, 0) or by reading the goal count, and later events
 * overwrite targetLabel. For AchieveMission, resetMissionTarget builds one child marker per tile
 * color and rebuilds their state on every mission change.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSceneTargetObject : MonoBehaviour, IGameManager {
	public EGameSuccessType successTargetType;
	public UILabel targetLabel;
	public UISprite gaugeSpriteForScoreModeStars;
	public List<UISprite> starSprites;
	public GameObject starObject;
	public MissionTargetObject missionTargetSample;
	
	/// <summary>
	/// One marker per tile color. Stays null unless the type is AchieveMission, and
	/// resetMissionTarget uses that null to do nothing.
	/// </summary>
	private Dictionary<ETileColor, MissionTargetObject> missionTargetDic;
	
	
	private Vector3 disappearPosition;
	private Vector3 appearPosition;	
	private bool mTargetEnabled;
	
	/// <summary>
	/// The OverScore type is left out of add/remove here because Start registers it permanently;
	/// every type is still removed in OnDestroy.
	/// </summary>
	public bool targetEnabled {
		get {
			return mTargetEnabled;
		}
		set {
			mTargetEnabled = value;
			if ( mTargetEnabled ) {
				if ( successTargetType != EGameSuccessType.OverScore ) {
					GameManager.Instance.addGameManagerListener(this);
				}
				gameObject.transform.localPosition = appearPosition;
			} else {
				if ( successTargetType != EGameSuccessType.OverScore ) {
					GameManager.Instance.removeGameManagerListener(this);
				}
				gameObject.transform.localPosition = disappearPosition;
			}
		}
	}
	
	/// <summary>
	/// Captured in Awake, before Start or any targetEnabled set, so the scene-placed position
	/// becomes the appear position.
	/// </summary>
	void Awake() {
		appearPosition = gameObject.transform.localPosition;
		disappearPosition = appearPosition;
		disappearPosition.y += 600f;
	}
	
	// Use this for initialization
	void Start () {
		
		if ( successTargetType == EGameSuccessType.OverScore ) {
			GameManager.Instance.addGameManagerListener( this );
			
		}
		addScore(0, 0);
		
		if ( successTargetType == EGameSuccessType.KillEveryMonster ) {
			targetLabel.text = GameManager.Instance.getMaxAlienCount().ToString();
		} else if ( successTargetType == EGameSuccessType.ShootDwarf ) {
			targetLabel.text = GameManager.Instance.reqDwarfCount.ToString();
		} else if ( successTargetType == EGameSuccessType.AchieveMission ) {
			missionTargetDic = new Dictionary<ETileColor, MissionTargetObject>();
			resetMissionTarget();
		} else if ( successTargetType == EGameSuccessType.BreakMirror ) {
			targetLabel.text = GameManager.Instance.maxMirrorCount.ToString();
		}
	}
	
	/// <summary>
	/// Has two passes over the checkers. The first creates markers only for colors not yet in the
	/// dictionary, so repeated calls reuse them. The second enables every cleared mission plus the
	/// first uncleared one in checker order. Only enabled markers get their remaining count set.
	/// </summary>
	private void resetMissionTarget() {
		if ( missionTargetDic == null ) {
			return;
		}
		
		List<GameMissionChecker> checkerList = GameManager.Instance.allMissionCheckers;
		
		foreach ( GameMissionChecker checker in checkerList ) {
			
			ETileColor tileColor = checker.checkTileColor;
			MissionTargetObject targetObject = null;
			
			if ( !missionTargetDic.ContainsKey(tileColor) ) {
				GameObject obj = NGUITools.AddChild( gameObject, missionTargetSample.gameObject);
				targetObject = obj.GetComponent<MissionTargetObject>();
				
				if ( targetObject == null ) {
					continue;
				}
				
				targetObject.targetColor = tileColor;
				// Starts at the full count; the second pass replaces it with maxCount -
				// currentCount once the marker is enabled.
				targetObject.count = checker.maxCount;
				targetObject.hiddenMission = checker.missionHidden;
				missionTargetDic.Add(tileColor, targetObject);
			}
		}
		
		bool firstMissionTargetEnabled = false;
		
		foreach ( GameMissionChecker checker in checkerList ) {
			ETileColor tileColor = checker.checkTileColor;
			// A later checker with the same color overwrites what an earlier one set on this
			// shared marker.
			MissionTargetObject target = missionTargetDic[tileColor];
			
			
			if ( checker.missionCleared ) {
				target.enableMission = true;
			} else if ( !firstMissionTargetEnabled ) {
				target.enableMission = true;
				firstMissionTargetEnabled = true;
			} else {
				target.enableMission = false;
			}
			
			
			if ( target.enableMission ) {
				target.count = checker.maxCount - checker.currentCount;
			}
		}
		
		// Centers the row around x = 41, 57 apart. With 3 markers: start 41 - 2*57*0.5 = -16,
		// giving -16, 41, 98.
		int count = missionTargetDic.Values.Count;
		float interval = 57f;
		Vector3 originPos = new Vector3(41f, -3f, 0f);
		originPos.x -= (count-1) * interval * (0.5f);
		
		int placedCount = 0;
		foreach ( MissionTargetObject val in missionTargetDic.Values ) {
			float addedX = placedCount++ * interval;
			
			Vector3 newPos = originPos;
			newPos.x += addedX;
			val.transform.localPosition = newPos;
		}
		
	}
	
	#region IGameManager members
	public void timeTicked(int _second)
	{
		
	}
	/// <summary>
	/// Only used in OverScore mode. Called with (0, 0) from Start to draw the initial stars and
	/// label.
	/// </summary>
	public void addScore(int _addedScore, int _currentScore)
	{
		if ( successTargetType != EGameSuccessType.OverScore  ) {
			return;
		}
		
		int starCount = GameManager.mapData.starCount(_currentScore);
		// The label shows progress toward the next star, so the limit index is one past the stars
		// already earned.
		int nextGoalScore = GameManager.mapData.getScoreLimit(starCount + 1);
		
		// Three fixed star slots. With starCount 2, slots 0 and 1 become visible and slot 2 is
		// hidden.
		for (int i = 0; i < 3; i ++) {
			if ( (i+1) <= starCount ) {
				// An alpha of 0 marks a star not shown yet, so the effect and sound play only the
				// first time it turns on.
				if ( starSprites[i].alpha == 0 ) {
					GameSceneEffectManager geManager = GameSceneEffectManager.Instance;
					if ( geManager != null ) {
						geManager.ShowEffect( geManager.starGetEffect,
										 starSprites[i].transform.localPosition );
					}
					GameSceneSound.Instance.playSound( EGameSceneSound.GetStar );
				}
				
				starSprites[i].alpha = 1;
			} else {
				starSprites[i].alpha = 0;
			}
		}
			
		
		if ( targetLabel != null ) {
			string scoreDescString = Localization.Get( "score" );
			targetLabel.text = scoreDescString + _currentScore.ToString() + " / " + nextGoalScore.ToString();
		}
		
	}
	
	public void addCount(int _addedCount, int _currentCount)
	{
	}
	
	public void phaseCountAdded(int _addedPhaseCount, int _currentPhaseCount, ETileType _explosiveType)
	{
	}
	
	public void treasureCountChanged(int _treasureCount)
	{
		
		
	}
	
	public void bombShootCountChanged(int _delta, int _bombCount)
	{
		
	}
	
	public void marbleCountChanged(int _delta, int _marbleCount, int _marbleID)
	{
		if ( successTargetType != EGameSuccessType.GatherMarble ) {
			return;
		}
	}
	
	public void alienCountChanged(int _delta, int _alienCount)
	{
		if ( successTargetType != EGameSuccessType.KillEveryMonster ) {
			return;
		}
		
		int numMonster = _alienCount;
		targetLabel.text = numMonster.ToString();
	}
	
	public void blockCountChanged(int _delta, int _blockCount)
	{
		
	}
	
	public void dwarfCountChanged(int _delta, int _dwarfCount, int _reqDwarfCount)
	{
		if ( successTargetType != EGameSuccessType.ShootDwarf ) {
			return;
		}
		
		// Remaining dwarfs, e.g. required 10 with 3 shot shows 7.
		int numDwarf = _reqDwarfCount - _dwarfCount;
		targetLabel.text = numDwarf.ToString();
	}
	
	public void blockThrown(int _delta, int _thrownBlockCount)
	{
	}
	
	public void stockMoneyChanged(int _delta, int _stockMoney)
	{
	}
	
	public void endGame(int _finalScore, int _finalMoveCount, bool _isSuccess)
	{
	}
	
	public void goalSucceeded(EGameSuccessType _successType)
	{
	}
	
	public void tileMoveEnded()
	{
	}
	
	public void itemAction(EItemType _type, EItemStatus _status)
	{
	}
	
	public void missionCountChanged(int _curTotalMissionCount, int _maxTotalMissionCount, GameMissionChecker _checker)
	{
		if ( successTargetType != EGameSuccessType.AchieveMission ) {
			return;
		}
		
		
		// Each mission change rebuilds enable states and counts rather than patching the one
		// checker passed in.
		resetMissionTarget();
	}
	
	public void mirrorCountChanged(int _currentMirrorCount, int _maxMirrorCount)
	{
		if ( successTargetType != EGameSuccessType.BreakMirror ) {
			return;
		}
		
		// Counts down: with 8 mirrors and 3 broken, the label shows 5.
		int leftMirrorCount = _maxMirrorCount - _currentMirrorCount;
		targetLabel.text = leftMirrorCount.ToString();
	}
	#endregion
	
	void OnDestroy() {
		GameManager.Instance.removeGameManagerListener(this);
	}
	
	public void eachTileMoveEnded(bool isSwitch)
	{
	}
}
