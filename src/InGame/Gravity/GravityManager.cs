/*
 * Drives the board's gravity direction from the level's gravity data. The game reports events
 * through the IGameManager callbacks and the public add/attack methods, and each event is funneled
 * into changeGravity, which only counts it if its type matches the configured change type. Once
 * the accumulated value reaches the threshold, a new direction is chosen by
 * findNextGravityDirection and pushed to TileManager. The change is either applied immediately or,
 * for move counts, parked in nextDirection until changeGravityPrepared applies it.
 */
using UnityEngine;

public class GravityManager : MonoBehaviour , IGameManager{

	private TileManager				tManager;
	private GravityData				currentGravityData;
	private int						gravityDisableCount;
	private EGravityDirection		nextDirection;

	private EGravityDirection		mCurrentDirection;	// PROPERTY:currentDirection portable
	private int						currentActivateValue;
	private int						mCurrentGravityBlockCount;

	private float timer;

	private float arrowMovingTime;
	private float arrowShowingAlpha;
	private bool isArrowMoving;
	private float initialAngle;
	private float nextAngle;
	/// <summary>
	/// Set once an immediate change happens and cleared by tileMoveEnded, so at most one non-late
	/// change applies per tile move.
	/// </summary>
	private bool gravityChanged = false;

	/// <summary>
	/// Assigning a direction also discards any pending nextDirection, so a parked late change is
	/// dropped once gravity is set by other means.
	/// </summary>
	private EGravityDirection currentDirection{
		get {
			return mCurrentDirection;
		}
		set {
			mCurrentDirection = value;
			nextDirection = EGravityDirection.Invalid;
		}

	}

	/// <summary>
	/// If the data or TileManager is missing, setup stops early, leaving tManager null and
	/// currentGravityData possibly null.
	/// </summary>
	void Awake () {

		int gravityIndex = GameManager.mapData.gravityDataindex;

		currentGravityData = GameDataManager.Instance.getGravityData(gravityIndex);
		if(currentGravityData == null) {
			CGLog.Error("CANNOT SETTING DATA");
			return;
		}
		tManager = TileManager.Instance;
		if(tManager == null) {
			CGLog.Error("CANNOT FIND TILE MANAGER");
			return;
		}

		currentActivateValue = 0;
		gravityDisableCount = 0;

		CGLog.Normal(currentGravityData.changeType + " / " + currentGravityData.changeStep + " / " + currentGravityData.changeValue);

		arrowMovingTime = 0.54f;
		arrowShowingAlpha = 1.0f;
		isArrowMoving = false;
	}

	/// <summary>
	/// Without gravity data, the direction defaults to Down.
	/// </summary>
	void Start()
	{
		GameManager.Instance.addGameManagerListener(this);

		if(currentGravityData != null) {
			currentDirection = currentGravityData.initialDirection;
		} else {
			currentDirection = EGravityDirection.Down;
		}
	}

	/**
	* return the next direction of the gravity depending on gravityChangeType.
	* @return next direction of the gravity
	* */
	private EGravityDirection findNextGravityDirection()
	{
		if(currentGravityData.changeType == EGravityChangeType.NoChange) {
			return currentDirection;
		}
			
		EGravityDirection pureNextDirection = currentDirection;
		int pureNextIndex = (int)currentDirection;
		
		switch(currentGravityData.changeStep) {
		case EGravityStepChange.RandomChange:
			// Random.Range on ints excludes the upper bound, so the result is always one of the
			// three other indices. For example, index 2 yields 3, 4 or 5, which mod 4 gives 3, 0
			// or 1.
			pureNextIndex = UnityEngine.Random.Range(pureNextIndex + 1, pureNextIndex + 4) % 4;
			break;
		case EGravityStepChange.ClockWise:
			// The index order traced is 0→2→1→3→0; CounterClockWise below walks the reverse cycle
			// 0→3→1→2→0.
			if(pureNextIndex < 2) {
				pureNextIndex = pureNextIndex + 2;
			} else {
				pureNextIndex = 3 - pureNextIndex;
			}
			break;
		case EGravityStepChange.CounterClockWise:
			if(pureNextIndex < 2) {
				pureNextIndex = 3 - pureNextIndex;
			} else {
				pureNextIndex = pureNextIndex - 2;
			}
			break;
		case EGravityStepChange.UpAndDown:
			if(pureNextIndex == 0) {
				pureNextIndex = 1;
			} else {
				pureNextIndex = 0;
			}
			break;
		case EGravityStepChange.LeftAndRight:
			if(pureNextIndex == 2) {
				pureNextIndex = 3;
			} else {
				pureNextIndex = 2;
			}
			break;
		case EGravityStepChange.DownStable:
			return EGravityDirection.Down;
		case EGravityStepChange.UpStable:
			return EGravityDirection.Up;
		case EGravityStepChange.LeftStable:
			return EGravityDirection.Left;
		case EGravityStepChange.RightStable:
			return EGravityDirection.Right;
		// An unrecognized step keeps the current direction.
		default:
			break;
		}
		
		pureNextDirection = (EGravityDirection)pureNextIndex;
		
		return pureNextDirection;

	}
	
	/// <summary>
	/// Applies a direction parked by a late change; it does nothing when nothing is pending.
	/// </summary>
	public void changeGravityPrepared()
	{
		if(currentGravityData == null || currentGravityData.changeType == EGravityChangeType.NoChange || nextDirection == EGravityDirection.Invalid) {
			return;
		}
		currentDirection = nextDirection;
		tManager.setGravityDirType(currentDirection);
	}

	public void changeGravityWhenBossAttacked(int _reducedHp) {
		changeGravity(EGravityChangeType.BossAttacked, _reducedHp, false);
	}

	private void changeGravity(EGravityChangeType _type, int _value, bool _changeLate) {
		// Late (move-count) changes bypass the once-per-move guard.
		if(gravityChanged && _changeLate == false) {
			return;
		}

		if(currentGravityData == null || currentGravityData.changeType == EGravityChangeType.NoChange || currentGravityData.changeType != _type) {
			return;
		}

		// While gravity is frozen, events are not accumulated at all.
		if(gravityDisableCount > 0) return;
		
		currentActivateValue += _value;

		CGLog.Normal("ADDED " + _value + " / CHANGE READY : " + currentActivateValue + " / " + currentGravityData.changeValue);

		// The overflow is kept. With changeValue 5, a stored 3 plus 4 gives 7, so gravity changes
		// and 2 carries over. A changeValue of 0 triggers on every matching event.
		if(currentGravityData.changeValue == 0 || currentGravityData.changeValue <= currentActivateValue)
		{
			currentActivateValue -= currentGravityData.changeValue;

			// A late change only parks the direction if none is pending; if one is already parked,
			// this change applies immediately instead.
			if(_changeLate && nextDirection == EGravityDirection.Invalid) {
				nextDirection = findNextGravityDirection();
			} else {
				currentDirection = findNextGravityDirection();
				tManager.setGravityDirType(currentDirection);
				gravityChanged = true;
			}
		}
	}


	public void makeGravityBombIfPossible(Tile _t)
	{
		// Bombs are only created while fewer than the configured count are on the board. The tile
		// gets the direction that would come next under the current step rule.
		int remainingBlockCount = currentGravityData.gravityBlockCountOnBoard - mCurrentGravityBlockCount;
		if(remainingBlockCount <= 0) return;

		_t.gravityDirection = findNextGravityDirection();

		_t.gravityCount = currentGravityData.gravityBlockIgniteCount;

		mCurrentGravityBlockCount ++;
	}

	public void gravityBombRemoved(Tile _t, bool _isChangeGravity)
	{
		mCurrentGravityBlockCount --;

		// Removing a bomb sets gravity directly, ignoring change type, freeze count and the
		// once-per-move guard.
		if(_isChangeGravity && _t.gravityDirection != EGravityDirection.Invalid)
		{
			currentDirection = _t.gravityDirection;
			tManager.setGravityDirType(currentDirection);
		}

	}

	public void addCrownCount(int _count){
		changeGravity(EGravityChangeType.CrownGet, _count, false);
	}
	
	public void addBombStealCount(int _count){
		changeGravity(EGravityChangeType.EnemyBombAttack, _count, false);
	}

	public int currentGravityBlockCount{
		get{
			return mCurrentGravityBlockCount;
		}
	}

	/// <summary>
	/// Freeze durations stack, and negative counts are ignored.
	/// </summary>
	public void disableGravity(int _count) {
		if(_count < 0) return;
		gravityDisableCount += _count;
	}

	#region implementation of IGameManager
	public void timeTicked(int _second){
	}


	public void addScore(int _addedScore, int _currentScore){
	}
	public void addCount(int _addedCount, int _currentCount){

		// Each move uses up one frozen move. The clamp keeps the count at zero, and
		// afterItemUseAction is then called on every move while it stays zero.
		gravityDisableCount --;
		if(gravityDisableCount <= 0)
		{
			gravityDisableCount = 0;

			if(tManager!=null)
			{
				tManager.afterItemUseAction(EItemType.InGame_FreezeGravity);
			}
		}
			
		// The freeze is decremented first, so the move that ends a freeze already counts toward a
		// move-count change.
		changeGravity(EGravityChangeType.MoveCount, _addedCount, true);
	}
	public void treasureCountChanged(int _treasureCount){
	}
	public void bombShootCountChanged(int _delta, int _bombCount){
		changeGravity(EGravityChangeType.BombShoot, _delta, false);
	}
	public void phaseCountAdded(int _addedPhaseCount, int _currentPhaseCount, ETileType _explosiveType){

	}
	public void marbleCountChanged(int _delta, int _marbleCount, int _marbleID){
	}
	public void alienCountChanged(int _delta, int _alienCount){}
	public void blockCountChanged(int _delta, int _blockCount){}
	public void dwarfCountChanged(int _delta, int _dwarfCount, int _reqDwarfCount){}
	public void blockThrown(int _delta, int _thrownBlockCount){}
	public void stockMoneyChanged(int _delta, int _stockMoney){}
	
	// game end
	public void endGame(int _finalScore, int _finalMoveCount, bool _isSuccess){
	}
	
	public void missionCountChanged(int _curTotalMissionCount, int _maxTotalMissionCount, GameMissionChecker _checker){
	}
	public void tileMoveEnded(){
		gravityChanged = false;
	}
	
	public void itemAction(EItemType _type, EItemStatus _status){
	}
	#endregion



	void OnDestroy(){

		GameManager.Instance.removeGameManagerListener(this);

	}

	public void goalSucceeded(EGameSuccessType _successType)
	{

	}


	public void mirrorCountChanged(int _currentMirrorCount, int _maxMirrorCount){
	}

	#region IGameManager implementation
	public void eachTileMoveEnded (bool isSwitch)
	{

	}
	#endregion




}
