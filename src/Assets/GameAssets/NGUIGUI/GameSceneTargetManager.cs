/*
 * Drives the stage target gauge from in-game events. Start sets the target type from the map's
 * first success type, which picks the gauge maximum and sprite. getTarget accepts events of the
 * current type only, and either counts them at once or flies an effect to the bar and counts them
 * when it lands. When a non-score gauge fills, success mode follows 0.6 s later: the gauge stays
 * full and the target type becomes OverScore. Each counted delta is also forwarded to GameManager
 * according to the current type.
 */
using UnityEngine;
using System;

public class GameSceneTargetManager : MonoBehaviour {
	private static GameSceneTargetManager __instance;
	
	public UISprite gaugeSprite;
	public UISprite gaugeUnderSprite;
	public GaugeSpriteFilled gaugeSpriteFilled;
	public GaugeSpriteFilled secondGaugeSprite;
	
	public TargetObjectManager targetObjectSet;
	
	private int currentValue;
	private int maxValue;
	
	private EGameSuccessType targetSuccessType;
	
	/// <summary>
	/// currentValue over maxValue, capped at 1, and 0 when maxValue is 0. For example 3 of 4 gives
	/// 0.75 and 6 of 4 gives 1.
	/// </summary>
	private float percent {
		get {
			if (maxValue == 0f) {
				return 0f;
			}
			float p = (float)currentValue / (float)maxValue;
			if (p > 1f) {
				p = 1f;
			}
			return p;
		}
	}
	
	public static GameSceneTargetManager Instance { get { 
			if (__instance == null) {
				__instance = FindObjectOfType<GameSceneTargetManager>();
			}
			return __instance;
	} }
	
	void Start()
	{
		setTargetSuccessType(GameManager.mapData.firstSuccessType);
		
		currentValue = 0;
		
		gaugeSpriteFilled.setPercent(this.percent, false);
		
		gameCompleted = false;
	}
	
	/// <summary>
	/// Sets maxValue and the gauge sprite suffix for the type. GatherMarble and unknown types use a
	/// maximum of 1, and unknown types keep the bare sprite prefix. currentValue is left untouched.
	/// </summary>
	private void setTargetSuccessType(EGameSuccessType _type) {
		targetSuccessType = _type;
		
		string gaugeSpriteName = "game_ui_target_bar_";
		
		switch (_type) {
		case EGameSuccessType.OverScore:
			maxValue = GameManager.mapData.getScoreLimit(3);
			gaugeSpriteName += "score";
			break;
		case EGameSuccessType.KillEveryMonster:
			maxValue = GameManager.Instance.getMaxAlienCount();
			gaugeSpriteName += "shadow";
			break;
		case EGameSuccessType.AchieveMission:
			maxValue = GameManager.Instance.maxTotalMissionCount;
			gaugeSpriteName += "mission";
			break;
		case EGameSuccessType.ShootDwarf:
			maxValue = GameManager.Instance.reqDwarfCount;
			gaugeSpriteName += "dwarf";
			break;
		case EGameSuccessType.GatherMarble:
			maxValue = 1; // marble needs one marble
			gaugeSpriteName += "mission";
			break;
		case EGameSuccessType.BreakMirror:
			maxValue = GameManager.Instance.maxMirrorCount;
			gaugeSpriteName += "mission";
			break;
		default:
			maxValue = 1;
			break;
		}
		
		CGLog.Normal("GAUGE NAME: " + gaugeSpriteName + " / TYPE: " + _type);
		
		
		gaugeSprite.spriteName = gaugeSpriteName;
		gaugeUnderSprite.spriteName = gaugeSpriteName;
		
		targetObjectSet.setSuccessType(_type);
	}
	
	public void setTargetToScoreMode()
	{
		setTargetSuccessType(EGameSuccessType.OverScore);
		// setTargetSuccessType keeps the old count, so the count is reloaded from the current
		// score before the gauge is redrawn.
		currentValue = GameManager.Instance.getScore();
		gaugeSpriteFilled.setPercent(this.percent, true);
	}
	
	
	/// <summary>
	/// Reached through Invoke from addCurrentValue. This sets targetSuccessType directly instead of
	/// calling setTargetSuccessType, so maxValue and the sprite names keep their previous values.
	/// gameCompleted stops later callbacks from redrawing the full gauge.
	/// </summary>
	public void setTargetToSuccessMode()
	{
		var bgMaker = BackgroundGridMaker.Instance;
		if (bgMaker != null) {
			bgMaker.gameSucceeded();
		}
		
		gaugeSpriteFilled.setPercent(1, false);
		
		gameCompleted = true;

		targetSuccessType = EGameSuccessType.OverScore;
		
		GameSceneEffectManager.Instance.resetTargetEffectToScore();
		targetObjectSet.endingEffectStart();
	}

	public void cancelSuccessMode() {
		targetObjectSet.endingEffectEnd();
	}
	
	
	
	private bool gameCompleted;
	
	/// <summary>
	/// Returns false when the type differs from the current target, or when an AchieveMission
	/// target cannot be achieved. Otherwise it returns true, and the count is applied now if no
	/// effect can be made, or later in targetMoveEffectEnded.
	/// </summary>
	public bool getTarget(EGameSuccessType _type, Tile _target, int _count = 1)
	{
		if (_type != targetSuccessType) {
			return false;
		}
		
		if (_type == EGameSuccessType.AchieveMission) {
			if (!GameManager.Instance.checkCanAchieveMission(_target, true)) {
				return false;
			}
		}
		
		GameSceneEffectManager gm = GameSceneEffectManager.Instance;
		if (gm != null) {
			GameObject moveEffect = gm.makeTargetEffect(_target.transform.localPosition);
			
			if (moveEffect == null) {
				addCurrentValue(_count);
				callProperCallbackToGameManager(_count);
				return true;
			}
			
			float barWidth = this.gaugeSprite.width;
			Vector3 blockSize = GameManager.Instance.GetTileSize();
			
			// The landing point is the bar's current fill: half the bar width times percent, plus
			// up to 40% of a tile width times percent either way. For example, percent 0.5 and a
			// 400-wide bar give 100, plus or minus 0.2 tile widths.
			float randomX = UnityEngine.Random.Range(blockSize.x * -0.4f * this.percent, 
				blockSize.x * 0.4f * this.percent);
			Vector3 toBarVector = new Vector3(this.percent * barWidth * 0.5f + randomX, 0, 0);
			
			Vector3 targetVector = 
				gaugeSpriteFilled.transform.localPosition + targetObjectSet.transform.localPosition
				+ toBarVector;
			
			float distance = Vector3.Distance(_target.transform.localPosition, targetVector);
			float randomExtraTime = UnityEngine.Random.Range(0f, 0.25f);
			// Travel time grows with distance: 500 units gives 0.7 + 0.12 = 0.82 s, plus up to
			// 0.25 s at random.
			float moveTime = distance * 0.0014f + 0.12f + randomExtraTime;
			
			TweenPosition mover = TweenPosition.Begin(moveEffect, moveTime, targetVector);
			
			mover.steeperCurves = true;
			mover.method = UITweener.Method.EaseIn;
			mover.eventReceiver = this.gameObject;
			// The count travels in the effect object's name after a colon. targetMoveEffectEnded
			// splits the name on ':' and reads the second part, so the base name must not contain
			// a colon.
			mover.name = mover.name + ":" + _count.ToString();
			// NGUI calls the callback on eventReceiver by name. The name is taken from a delegate
			// so that it tracks the method.
			mover.callWhenFinished = (new Action<TweenPosition>(this.targetMoveEffectEnded)).Method.Name;
			
			// Each started flight adds one playing effect, which targetMoveEffectEnded removes
			// when it finds the moving object.
			GameManager.Instance.addPlayingEffectCount(1);
		}
		else {
			addCurrentValue(_count);
			callProperCallbackToGameManager(_count);
		}
		
		return true;
	}
	
	private void targetMoveEffectEnded(TweenPosition _move) {
		GameObject go = _move.cachedTransform.gameObject;
		int count = 0;
		
		if (go != null) {
			GameSceneEffectManager gm = GameSceneEffectManager.Instance;
			if (gm != null) {
				gm.ShowEffect(gm.targetEffectHit, go.transform.localPosition, 0);
			}
			
			string[] nameParts = go.name.Split(new char[]{':'});
			go.name = nameParts[0];
			string countString = nameParts[1];
			// A bad or non-positive count is only logged, and the parsed value is still added (0
			// when parsing fails).
			if (int.TryParse(countString, out count) == false || count <= 0) {
				CGLog.Warning("WRONG VALUE " + countString);
			}
			
			GameObjectPool.Destroy(go);
			
			GameManager.Instance.removePlayingEffectCount(1);
		}
		else {
			CGLog.Warning("CANNOT FIND MOVING OBJECT");
		}
		
		this.addCurrentValue(count);
		callProperCallbackToGameManager(count);
	}
	
	
	private void addCurrentValue(int _addedValue)
	{
		
		currentValue += _addedValue;
		
		// Only non-score targets trigger success here. Each call made while percent is at least 1
		// schedules its own Invoke.
		if(this.percent >= 1 && this.targetSuccessType != EGameSuccessType.OverScore)
		{
			this.targetObjectSet.checkAnimation();
			
			Invoke("setTargetToSuccessMode", 0.6f);
		}
	}
	
	/// <summary>
	/// Uses the target type current at the moment of the call, so events landing after success mode
	/// are forwarded as score. AchieveMission and BreakMirror ignore the delta.
	/// </summary>
	private void callProperCallbackToGameManager(int _deltaValue) {
		switch (targetSuccessType) {
		case EGameSuccessType.OverScore:
			GameManager.Instance.addScore(_deltaValue);
			break;
		case EGameSuccessType.KillEveryMonster:
			GameManager.Instance.setAlienKilled(_deltaValue);
			break;
		case EGameSuccessType.GatherMarble:
			GameManager.Instance.addMarbleHaveCount(-1, _deltaValue);
			break;
		case EGameSuccessType.AchieveMission:
			GameManager.Instance.addAllCheckedMission();
			GameManager.Instance.checkNextMissionEnable();
			break;
		case EGameSuccessType.ShootDwarf:
			GameManager.Instance.addDwarfRemovedCount(_deltaValue);
			break;
		case EGameSuccessType.BreakMirror:
			GameManager.Instance.releaseStoredMirrorCount();
			break;
		}
		
		
		if (!this.gameCompleted) {
			gaugeSpriteFilled.setPercent(this.percent, true);
		}
	}
	
	
	/// <summary>
	/// Hands out the raw values without the cap that percent applies.
	/// </summary>
	public void setValues(out int _current, out int _max) {
		_current = currentValue;
		_max = maxValue;
	}
}
