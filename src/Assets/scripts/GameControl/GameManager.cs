/*
 * Holds the state of one match across scenes: the map being played, score, moves, time, combo
 * phases, goal counters and item statuses. readyGame picks a MapData and resetGame rebuilds every
 * counter plus the mission and marble checkers from it; startGame then spends hearts, drops all
 * listeners, applies a stocked move item and sets Appearing. During play, board code reports
 * moves, scores, kills, mirrors and marbles; each report notifies the IGameManager listeners and
 * most then call checkGameEnd, which ends the game once a non-score goal is met or a move or time
 * limit is reached with nothing still pending. clearStageAfterGame afterwards saves the result and
 * gathers rewards.
 */
using UnityEngine;
using System.Collections.Generic;

// 한 판의 게임 상태 : 맵 씬에서 readyGame 으로 준비하고 게임 씬에서 진행된다. (씬이 바뀌어도 유지)
public class GameManager
{
	private static GameManager __instance;
	/// <summary>
	/// Created on first access and never replaced, so every caller shares one GameManager.
	/// </summary>
	public static GameManager Instance {
		get {
			if (__instance == null) {
				__instance = new GameManager();
			}
			return __instance;
		}
	}

	/// <summary>
	/// Static, so it is shared by mapData and getCurrentMapData; it stays null until the first
	/// readyGame, and resetGame, entranceType and the board geometry all dereference it.
	/// </summary>
	private static MapData mMapData;
	public static MapData mapData {
		get { return mMapData; }
	}

	private const int MAX_TILE_SIZE = 56;
	private const int MAX_BOARD_WIDTH = 468;

	public EGameStatus gameStatus;
	public EGameEndingStatus endingStatus;
	public bool pause;
	/// <summary>
	/// Set by startGame when the before-game move item is applied; cleared again by resetGame.
	/// </summary>
	public bool addMoveItemUsed;

	private EGameEntranceType mEntranceType;
	private List<IGameManager> listenerList = new List<IGameManager>();
	private Dictionary<EItemType, EItemStatus> itemDic = new Dictionary<EItemType, EItemStatus>();

	private int mScore;
	/// <summary>
	/// Counts moves only after releaseStockedMoveCount folds in the stocked ones.
	/// </summary>
	private int mMoveCount;
	/// <summary>
	/// Zero or less means the map has no move limit, since checkGameEnd and startGame test for a
	/// positive value.
	/// </summary>
	private int mMoveCountLimit;
	private int mStockedMoveCount;
	/// <summary>
	/// Counts down in update; checkGameEnd only treats it as a limit when the map's own time limit
	/// is positive.
	/// </summary>
	private float mRemainTime;
	private bool mTimeStopped;
	private int mPhaseCount;
	private bool mPhasePlaying;
	private int mBombCount;
	/// <summary>
	/// The combo bomb waiting to be made; Invalid means none.
	/// </summary>
	private ETileType mExplosiveType;
	/// <summary>
	/// A set, so adding the same tile twice still needs only one endTileMoving to clear it.
	/// </summary>
	private HashSet<Tile> movingTileSet = new HashSet<Tile>();
	/// <summary>
	/// checkGameEnd waits while this is above zero.
	/// </summary>
	private int mPlayingEffectCount;

	private bool mIsGameOver;
	private bool mIsGameSucceeded;
	private bool mIsGamePlayed;
	private EGameFailType mFailType;
	private EGameClearedStatus mClearedStatus;
	private int mRewardMoney;

	/// <summary>
	/// Starts at the number of shadow coordinates and counts down to zero.
	/// </summary>
	private int mAlienCount;
	private int mMaxAlienCount;
	private int mDwarfCount;
	private int mReqDwarfCount;
	private int mMirrorCount;
	private int mStoredMirrorCount;
	private int mMaxMirrorCount;
	private List<GameMissionChecker> missionCheckerList = new List<GameMissionChecker>();
	/// <summary>
	/// Keyed by each checker's marbleID, not by the index it was built from.
	/// </summary>
	private Dictionary<int, MarbleChecker> marbleCheckerDic = new Dictionary<int, MarbleChecker>();

	#region game flow
	public void readyGame(int _chapter, int _level, EGameEntranceType _entranceType, bool _isWickedStage)
	{
		if (_isWickedStage) {
			mMapData = GameDataManager.Instance.getWickedStageMapData(_chapter, _level);
		} else {
			mMapData = GameDataManager.Instance.getMapData(_chapter, _level);
		}
		// resetGame does not touch the entrance type, so it survives the reset below.
		mEntranceType = _entranceType;

		resetGame();
	}

	// 현재 맵으로 다시 준비 (재시도)
	public void readyGame(bool _isWickedStage)
	{
		// Recomputes the entrance type from current progress; requires an earlier readyGame so
		// mMapData is not null.
		readyGame(mMapData.getChapter(), mMapData.getLevel(), entranceType(mMapData, _isWickedStage), _isWickedStage);
	}

	private EGameEntranceType entranceType(MapData _m, bool _isWickedStage)
	{
		if (_isWickedStage) {
			// Wicked stages compare with <=: with maxClearedWickedStageIndex 4, index 4 is a retry
			// and index 5 the latest.
			return _m.getIndex() <= GameDataManager.Instance.maxClearedWickedStageIndex ? EGameEntranceType.RetryAlreadyCleared : EGameEntranceType.LatestStageOnMap;
		}
		// Normal stages compare with <: with maxReachedIndex 12, index 11 is AlreadyCleared and
		// index 12 LatestStageOnMap; clearStageAfterGame advances progress and grants first-clear
		// rewards only for LatestStageOnMap.
		return _m.getIndex() < GameDataManager.Instance.maxReachedIndex ? EGameEntranceType.AlreadyCleared : EGameEntranceType.LatestStageOnMap;
	}

	private void resetGame()
	{
		// Item choices made before readyGame are lost here, so before-game items must be stocked
		// between readyGame and startGame.
		itemDic.Clear();
		gameStatus = EGameStatus.Stopped;
		endingStatus = EGameEndingStatus.NotEnded;
		pause = false;
		addMoveItemUsed = false;

		mScore = 0;
		mMoveCount = 0;
		mMoveCountLimit = mMapData.getMoveCountLimit();
		mStockedMoveCount = 0;
		mRemainTime = mMapData.getTimeLimit();
		mTimeStopped = false;
		mPhaseCount = 0;
		mPhasePlaying = false;
		mBombCount = 0;
		mExplosiveType = ETileType.Invalid;
		movingTileSet.Clear();
		mPlayingEffectCount = 0;

		mIsGameOver = false;
		mIsGameSucceeded = false;
		mIsGamePlayed = false;
		mFailType = EGameFailType.None;
		mClearedStatus = EGameClearedStatus.NotCleared;
		mRewardMoney = 0;

		mMaxAlienCount = mMapData.shadowCoordDataList.Count;
		mAlienCount = mMaxAlienCount;
		mDwarfCount = 0;
		mReqDwarfCount = mMapData.dwarfPositionList.Count;
		mMirrorCount = 0;
		mStoredMirrorCount = 0;
		mMaxMirrorCount = mMapData.mirrorPositionList.Count;

		missionCheckerList.Clear();
		// One checker per colour entry, in the dictionary's enumeration order; a nonzero hidden
		// value marks the mission hidden.
		foreach (KeyValuePair<ETileColor, StMissionInfo> pair in mMapData.missionInfoDic) {
			GameMissionChecker checker = new GameMissionChecker();
			checker.setNormalMission(pair.Key, pair.Value.count, pair.Value.hidden != 0);
			missionCheckerList.Add(checker);
		}
		// Enables the first mission right away, since resetGame created them all uncleared.
		checkNextMissionEnable();

		marbleCheckerDic.Clear();
		foreach (int index in mMapData.allMarbleIndex) {
			MarbleChecker checker = new MarbleChecker(index);
			// Two indices whose data share a marbleID leave only the later checker.
			marbleCheckerDic[checker.marbleData.marbleID] = checker;
		}
	}

	public void startGame()
	{
		UserDataManager.Instance.useHeart(mMapData.getHeart());
		// Every listener registered before this point is dropped, so scene objects have to
		// register after startGame.
		clearGameManagerListenerList();

		// 게임 전 아이템 : 이동 횟수 추가
		if (itemDic.ContainsKey(EItemType.BGame_AddMoveCount) && itemDic[EItemType.BGame_AddMoveCount] == EItemStatus.Stocked) {
			int value = GameDataManager.Instance.getItemData(EItemType.BGame_AddMoveCount).itemValue;
			// On a move-limited map the item adds moves, otherwise seconds: an itemValue of 5
			// turns 20 moves into 25, or 60 seconds into 65.
			if (mMoveCountLimit > 0) {
				mMoveCountLimit += value;
			} else {
				mRemainTime += value;
			}
			addMoveItemUsed = true;
			itemDic[EItemType.BGame_AddMoveCount] = EItemStatus.Used;
		}
		gameStatus = EGameStatus.Appearing;
	}

	// 다음(또는 현재) 스테이지를 바로 시작. 시작할 수 없으면 false
	public bool gameStartNextOrCurrent(bool _isNext)
	{
		MapData m = mMapData;
		bool isWicked = m.getStageType() == EStageType.WickedStage;
		if (_isNext) {
			m = isWicked ? GameDataManager.Instance.getNextWickedStageMapData(m.getIndex()) : GameDataManager.Instance.getNextMapData(m.getIndex());
		}
		// Returns false without changing any state when there is no next map, it is locked, or
		// hearts are short.
		if (m == null || !m.isUnlocked || UserDataManager.Instance.currentHeart < m.getHeart()) {
			return false;
		}
		// Tickets are checked only for normal stages; isWicked comes from the map being left.
		TicketData tData = isWicked ? null : GameDataManager.Instance.getTicketData(m.getIndex());
		if (tData != null && !ProcessSaveManager.sharedManager.isTicketUnlocked(tData)) {
			return false;
		}

		readyGame(m.getChapter(), m.getLevel(), entranceType(m, isWicked), isWicked);
		startGame();
		return true;
	}

	public void exitGame()
	{
		// Marks the game over without notifying listeners, so update and checkGameEnd both stop
		// acting.
		mIsGameOver = true;
		mTimeStopped = true;
		gameStatus = EGameStatus.Stopped;
		mClearedStatus = EGameClearedStatus.NotCleared;
	}

	public MapData getCurrentMapData()
	{
		return mMapData;
	}

	public void update(float _delta)
	{
		// The clock does not run once time is out or stopped, once the game is over or ending, or
		// while the board is appearing or starting.
		if (mRemainTime <= 0f || mTimeStopped || mIsGameOver || endingStatus != EGameEndingStatus.NotEnded) {
			return;
		}
		if (gameStatus == EGameStatus.Appearing || gameStatus == EGameStatus.Starting) {
			return;
		}
		// pause stays set while a popup is open and clears itself on the first frame after it
		// closes.
		if (pause) {
			// 옵션 팝업이 닫힐 때까지 시간 정지
			if (GameScenePopupManager.sharedManager.currentPopup != null) {
				return;
			}
			pause = false;
		}

		// With 10.2 s left tickSecond is 10; after a 0.3 s frame 9.9 s gives 9, so timeTicked(9)
		// fires once, even if one frame crosses several seconds.
		int second = tickSecond;
		// Clamped at zero, so tickSecond never drops below -1.
		mRemainTime = Mathf.Max(0f, mRemainTime - _delta);
		if (tickSecond != second) {
			foreach (IGameManager listener in listeners) {
				listener.timeTicked(tickSecond);
			}
		}
		// Checked every frame so that running out of time ends the game.
		checkGameEnd();
	}
	#endregion

	#region status
	public bool isGameOver {
		get { return mIsGameOver; }
	}

	public bool isGamePlayed {
		get { return mIsGamePlayed; }
	}

	public bool isGameSucceeded {
		get { return mIsGameSucceeded; }
	}

	public EGameClearedStatus clearedStatus {
		get { return mClearedStatus; }
	}

	public EGameFailType getGameFailType()
	{
		return mFailType;
	}

	public bool getIsSucceeded(EGameSuccessType _type)
	{
		switch (_type) {
		case EGameSuccessType.KillEveryMonster:
			// Each goal needs a nonzero target, so a map without that goal type never counts as
			// succeeding at it.
			return mMaxAlienCount > 0 && mAlienCount <= 0;
		case EGameSuccessType.ShootDwarf:
			return mReqDwarfCount > 0 && mDwarfCount >= mReqDwarfCount;
		case EGameSuccessType.BreakMirror:
			return mMaxMirrorCount > 0 && mMirrorCount >= mMaxMirrorCount;
		case EGameSuccessType.AchieveMission:
			// The Count check matters because TrueForAll on an empty list returns true.
			return missionCheckerList.Count > 0 && missionCheckerList.TrueForAll(c => c.missionCleared);
		case EGameSuccessType.GatherMarble:
			if (marbleCheckerDic.Count <= 0) {
				return false;
			}
			foreach (MarbleChecker checker in marbleCheckerDic.Values) {
				if (!checker.isGetAllMarble) {
					return false;
				}
			}
			return true;
		default:
			// Every other type, score goals included, succeeds once the score reaches the map's
			// first score limit.
			return mScore >= mMapData.getScoreLimit(1);
		}
	}

	public void forceGameOver(EGameFailType _failType)
	{
		// Only the first failure is kept; later calls change neither the fail type nor the
		// listeners.
		if (mIsGameOver) {
			return;
		}
		mFailType = _failType;
		endGame(false);
	}

	// 실패 후 이어하기 (이동 횟수나 시간은 addMoveCountLimit / addTime 으로 더해진다)
	public void continueGame()
	{
		mIsGameOver = false;
		mIsGameSucceeded = false;
		mTimeStopped = false;
		// endingStatus and gameStatus are left as they were, and no end check runs here; the next
		// report or update frame checks again.
		mFailType = EGameFailType.None;
	}

	public void endTime()
	{
		// Besides freezing the countdown, this makes update return early, so it no longer calls
		// checkGameEnd.
		mTimeStopped = true;
	}

	// 목표 달성 또는 이동 횟수/시간 소진 시 게임 종료
	private void checkGameEnd()
	{
		if (mIsGameOver || endingStatus != EGameEndingStatus.NotEnded) {
			return;
		}
		EGameSuccessType goal = mMapData.firstSuccessType;
		bool isScoreGoal = goal == EGameSuccessType.None || goal == EGameSuccessType.OverScore || goal == EGameSuccessType.AchieveScore;
		// Non-score goals end the game as soon as they are met, even with moves or time left.
		if (!isScoreGoal && getIsSucceeded(goal)) {
			goalSucceededAndEnd(goal);
			return;
		}

		// A move limit counts only when positive, and a time limit only when the map sets one.
		bool limitReached = (mMoveCountLimit > 0 && mMoveCount >= mMoveCountLimit)
			|| (mMapData.getTimeLimit() > 0 && mRemainTime <= 0f);
		// Pending moves, moving tiles and effects in flight delay the end so a final cascade can
		// still score; endTileMoving and removePlayingEffectCount do not call this themselves.
		if (!limitReached || mStockedMoveCount > 0 || movingTileSet.Count > 0 || mPlayingEffectCount > 0) {
			return;
		}
		// At the limit, a score goal decides success or failure from the score alone.
		if (isScoreGoal && getIsSucceeded(goal)) {
			goalSucceededAndEnd(goal);
		} else {
			endGame(false);
		}
	}

	private void goalSucceededAndEnd(EGameSuccessType _goal)
	{
		// Listeners hear goalSucceeded before endGame.
		foreach (IGameManager listener in listeners) {
			listener.goalSucceeded(_goal);
		}
		endGame(true);
	}

	private void endGame(bool _isSuccess)
	{
		mIsGameOver = true;
		mIsGameSucceeded = _isSuccess;
		foreach (IGameManager listener in listeners) {
			listener.endGame(mScore, mMoveCount, _isSuccess);
		}
	}
	#endregion

	#region board geometry
	public int tileWidth {
		// Integer division fits getRow() tiles into 468 units, capped at 56: 8 gives 58, so 56; 9
		// gives 52. A getRow() of 0 throws DivideByZeroException.
		get { return Mathf.Min(MAX_TILE_SIZE, MAX_BOARD_WIDTH / mMapData.getRow()); }
	}

	public int tileHeight {
		get { return tileWidth; }
	}

	public Vector3 GetTileSize()
	{
		return new Vector3(tileWidth, tileHeight, 1f);
	}

	public Vector3 getTileAreaSize()
	{
		// A 9 by 9 map at 52 units gives an area of 468 by 468.
		return new Vector3(tileWidth * mMapData.getRow(), tileHeight * mMapData.getCol(), 0f);
	}

	// 타일 영역의 왼쪽 아래 (보드 중심이 원점)
	public Vector3 getTileAreaPosition()
	{
		// The board is centred on the origin, so that area starts at (-234, -234).
		return getTileAreaSize() * -0.5f;
	}

	// (0,0) 타일의 중심
	public Vector3 GetTileStartPosition()
	{
		// Half a tile in from that corner: -234 + 26 = -208 on each axis.
		Vector3 pos = getTileAreaPosition();
		pos.x += tileWidth * 0.5f;
		pos.y += tileHeight * 0.5f;
		return pos;
	}
	#endregion

	#region score, moves and time
	public void addScore(int _score)
	{
		mScore += _score;
		foreach (IGameManager listener in listeners) {
			// Listeners get both the gain and the new total.
			listener.addScore(_score, mScore);
		}
		checkGameEnd();
	}

	public int getScore()
	{
		return mScore;
	}

	public int getMoveCountLimit()
	{
		return mMoveCountLimit;
	}

	public void addMoveCountLimit(int _count)
	{
		mMoveCountLimit += _count;
		foreach (IGameManager listener in listeners) {
			// Reports a zero move change so displays can redraw the remaining moves; this does not
			// check for the game's end.
			listener.addCount(0, mMoveCount);
		}
	}

	// 이동이 끝날 때까지 사용한 이동 횟수를 모아둔다
	public void stockMoveCount(int _count = 1)
	{
		mStockedMoveCount += _count;
		// Any stocked move counts as having played.
		mIsGamePlayed = true;
	}

	public void releaseStockedMoveCount()
	{
		int added = mStockedMoveCount;
		// Moves count toward the limit only here, so the last move can end the game only after its
		// tiles settle and this is called.
		mMoveCount += added;
		mStockedMoveCount = 0;
		foreach (IGameManager listener in listeners) {
			listener.addCount(added, mMoveCount);
		}
		checkGameEnd();
	}

	public void addTime(int _second)
	{
		mRemainTime += _second;
		foreach (IGameManager listener in listeners) {
			// With 0 s left, adding 10 sends timeTicked(9), the same value the countdown would
			// give at 10 s.
			listener.timeTicked(tickSecond);
		}
	}

	// timeTicked 로 보내는 값 (표시는 +1 : 남은 시간을 올림한 초)
	private int tickSecond {
		// Zero seconds left gives -1.
		get { return Mathf.CeilToInt(mRemainTime) - 1; }
	}

	public int phaseCount {
		get { return mPhaseCount; }
	}

	public void startPhase()
	{
		mPhasePlaying = true;
	}

	// 연쇄 횟수. 콤보 수에 따라 콤보 폭탄이 준비된다
	public void addPhase()
	{
		mPhaseCount++;
		// The first addPhase is combo 0, so the fourth call prepares the 3-combo bomb, provided
		// startPhase has run and the map index has reached explosiveDisableStage.
		int combo = mPhaseCount - 1;
		if (mPhasePlaying && mMapData.getIndex() >= GameDataManager.Instance.gettingEtcGameData.explosiveDisableStage) {
			if (combo == 3) {
				mExplosiveType = ETileType.Explosive_3COMBO;
			} else if (combo == 5) {
				mExplosiveType = ETileType.Explosive_5COMBO;
			} else if (combo == 7) {
				mExplosiveType = ETileType.Explosive_7COMBO;
			}
		}
		foreach (IGameManager listener in listeners) {
			// Listeners get the current bomb type on every call; it stays set until
			// resetExplosiveType, later combos overwrite it, and endPhase does not clear it.
			listener.phaseCountAdded(1, mPhaseCount, mExplosiveType);
		}
	}

	public void endPhase()
	{
		mPhaseCount = 0;
		mPhasePlaying = false;
	}

	public void addBombCount()
	{
		mBombCount++;
		foreach (IGameManager listener in listeners) {
			listener.bombShootCountChanged(1, mBombCount);
		}
	}

	public ETileType currentExplosiveType {
		get { return mExplosiveType; }
	}

	public void resetExplosiveType()
	{
		mExplosiveType = ETileType.Invalid;
	}

	public ETileColor MakeRandomColor()
	{
		// Unity's integer Random.Range excludes the maximum, so colours run from 0 to
		// getColorCount() - 1.
		return (ETileColor)Random.Range(0, mMapData.getColorCount());
	}

	public void addMovingTileCount(Tile _tile)
	{
		movingTileSet.Add(_tile);
	}

	// 모든 타일의 이동이 끝나면 tileMoveEnded
	public void endTileMoving(Tile _tile)
	{
		// Tiles not registered by addMovingTileCount are ignored and raise no callbacks.
		if (!movingTileSet.Remove(_tile)) {
			return;
		}
		foreach (IGameManager listener in listeners) {
			listener.eachTileMoveEnded(_tile.isSwitch);
		}
		// tileMoveEnded fires once, when the last moving tile finishes.
		if (movingTileSet.Count == 0) {
			foreach (IGameManager listener in listeners) {
				listener.tileMoveEnded();
			}
		}
	}

	public void addPlayingEffectCount(int _count)
	{
		mPlayingEffectCount += _count;
	}

	// 이펙트가 도착하면 목표 콜백(addScore, setAlienKilled ...)이 이어서 불리고 거기서 종료를 확인한다
	public void removePlayingEffectCount(int _count)
	{
		mPlayingEffectCount -= _count;
	}
	#endregion

	#region goals
	public List<GameMissionChecker> allMissionCheckers {
		get { return missionCheckerList; }
	}

	public int maxTotalMissionCount {
		get {
			int total = 0;
			foreach (GameMissionChecker checker in missionCheckerList) {
				total += checker.maxCount;
			}
			return total;
		}
	}

	private int currentTotalMissionCount {
		get {
			int total = 0;
			foreach (GameMissionChecker checker in missionCheckerList) {
				total += checker.currentCount;
			}
			return total;
		}
	}

	// 타일이 미션에 해당하면 카운트를 저장해둔다 (addAllCheckedMission 에서 반영)
	public bool checkCanAchieveMission(Tile _tile, bool _readyMission = false)
	{
		foreach (GameMissionChecker checker in missionCheckerList) {
			// Stops at the first checker that accepts the tile, so one tile counts toward one
			// mission at most.
			if (checker.canMissionAchieved(_tile, _readyMission) && checker.checkMissionAdded()) {
				return true;
			}
		}
		return false;
	}

	public void addAllCheckedMission()
	{
		foreach (GameMissionChecker checker in missionCheckerList) {
			if (checker.storedCount <= 0) {
				continue;
			}
			checker.setMissionAchieved();
			foreach (IGameManager listener in listeners) {
				// Listeners get the totals after each checker is applied, then the end is checked
				// once for the whole batch.
				listener.missionCountChanged(currentTotalMissionCount, maxTotalMissionCount, checker);
			}
		}
		checkGameEnd();
	}

	// 미션은 하나씩 진행 : 완료되지 않은 첫 미션을 활성화
	public void checkNextMissionEnable()
	{
		foreach (GameMissionChecker checker in missionCheckerList) {
			if (!checker.missionCleared) {
				// Other missions are neither disabled nor enabled; when every mission is cleared
				// nothing changes.
				checker.missionEnable = true;
				return;
			}
		}
	}

	public int getAlienCount()
	{
		return mAlienCount;
	}

	public int getMaxAlienCount()
	{
		return mMaxAlienCount;
	}

	// 그림자를 모두 없앴으면 NotExist (게임이 곧 끝난다)
	public EAlienStatus allAlienStatus {
		get { return (mMaxAlienCount > 0 && mAlienCount <= 0) ? EAlienStatus.NotExist : EAlienStatus.Normal; }
	}

	public void setAlienKilled(int _count)
	{
		// The count is clamped but the reported change is not: with 2 left, killing 3 gives 0 and
		// a delta of -3.
		mAlienCount = Mathf.Max(0, mAlienCount - _count);
		foreach (IGameManager listener in listeners) {
			listener.alienCountChanged(-_count, mAlienCount);
		}
		checkGameEnd();
	}

	public int dwarfCount {
		get { return mDwarfCount; }
	}

	public int reqDwarfCount {
		get { return mReqDwarfCount; }
	}

	public void addDwarfRemovedCount(int _count)
	{
		// Not clamped, so it can exceed the required count.
		mDwarfCount += _count;
		foreach (IGameManager listener in listeners) {
			listener.dwarfCountChanged(_count, mDwarfCount, mReqDwarfCount);
		}
		checkGameEnd();
	}

	public int maxMirrorCount {
		get { return mMaxMirrorCount; }
	}

	// 깨진 거울은 목표 이펙트가 도착할 때 반영된다
	public void storeMirrorCount(int _count)
	{
		mStoredMirrorCount += _count;
	}

	public void releaseStoredMirrorCount()
	{
		// Capped at the map's mirror count: max 4, count 3 and 2 stored give 4.
		mMirrorCount = Mathf.Min(mMaxMirrorCount, mMirrorCount + mStoredMirrorCount);
		mStoredMirrorCount = 0;
		foreach (IGameManager listener in listeners) {
			listener.mirrorCountChanged(mMirrorCount, mMaxMirrorCount);
		}
		checkGameEnd();
	}

	public int marbleMake(int _marbleID, int _count)
	{
		// An unknown marbleID throws KeyNotFoundException here, as in marbleCount,
		// gatheredMarbleCount and readyRemoveCount.
		MarbleChecker checker = marbleCheckerDic[_marbleID];
		checker.marbleMake(_count);
		return checker.currentMarbleCount;
	}

	public int marbleCount(int _marbleID)
	{
		return marbleCheckerDic[_marbleID].currentMarbleCount;
	}

	public int gatheredMarbleCount(int _marbleID)
	{
		return marbleCheckerDic[_marbleID].getMarbleCount;
	}

	// 바구니에 들어간 마블 (_marbleID -1 : 아직 다 모으지 못한 첫 마블)
	public void addMarbleHaveCount(int _marbleID, int _count)
	{
		MarbleChecker checker = null;
		if (!marbleCheckerDic.TryGetValue(_marbleID, out checker)) {
			// Picks the first checker, then moves on only while the one held is complete: the
			// result is the first incomplete checker, or the first one if all are complete.
			foreach (MarbleChecker each in marbleCheckerDic.Values) {
				if (checker == null || (checker.isGetAllMarble && !each.isGetAllMarble)) {
					checker = each;
				}
			}
		}
		// With no marble checkers at all, checker is still null here and this throws
		// NullReferenceException.
		int gathered = checker.marbleGet(_count);
		foreach (IGameManager listener in listeners) {
			listener.marbleCountChanged(_count, gathered, checker.marbleData.marbleID);
		}
		checkGameEnd();
	}

	// 다시 만들어야 할 마블 수
	public int readyRemoveCount(int _marbleID)
	{
		MarbleChecker checker = marbleCheckerDic[_marbleID];
		// Read before marbleRemoveEnd is called, so the caller gets the count as it stood.
		int count = checker.removedMarbleCount;
		checker.marbleRemoveEnd();
		return count;
	}

	public bool isMarbleMustBeHere(int _marbleID)
	{
		return marbleCheckerDic.ContainsKey(_marbleID) && !marbleCheckerDic[_marbleID].isGetAllMarble;
	}

	public bool isMarbleCleared(int _marbleID)
	{
		return marbleCheckerDic.ContainsKey(_marbleID) && marbleCheckerDic[_marbleID].isGetAllMarble;
	}
	#endregion

	#region items
	public void setItemTypeNStatus(EItemType _type, EItemStatus _status)
	{
		// Overwrites any earlier status and tells every listener.
		itemDic[_type] = _status;
		foreach (IGameManager listener in listeners) {
			listener.itemAction(_type, _status);
		}
	}

	public List<EItemType> getItemsByStatus(EItemStatus _status)
	{
		List<EItemType> items = new List<EItemType>();
		foreach (KeyValuePair<EItemType, EItemStatus> pair in itemDic) {
			if (pair.Value == _status) {
				items.Add(pair.Key);
			}
		}
		return items;
	}

	public void readyItem(EItemType _type)
	{
		setItemTypeNStatus(_type, EItemStatus.Ready);
	}

	// 준비(또는 게임 전에 선택)된 아이템을 사용. 사용할 수 없으면 false
	public bool useItem(EItemType _type)
	{
		// Only Ready or Stocked items can be used; anything else returns false and notifies no
		// one.
		if (!itemDic.ContainsKey(_type) || (itemDic[_type] != EItemStatus.Ready && itemDic[_type] != EItemStatus.Stocked)) {
			return false;
		}
		setItemTypeNStatus(_type, EItemStatus.Used);
		return true;
	}

	public void clearItemDic()
	{
		itemDic.Clear();
	}
	#endregion

	#region rewards
	public int rewardMoney {
		get { return mRewardMoney; }
	}

	// 결과 저장 : 최고 점수, 진행 상황, 경험치, 처음 클리어 보상 (코인은 결과 팝업에서 받는다)
	public void clearStageAfterGame()
	{
		// Reset on every call, so calling twice does not add the reward up.
		mRewardMoney = 0;
		if (!mIsGameSucceeded) {
			mClearedStatus = EGameClearedStatus.NotCleared;
			return;
		}

		int index = mMapData.getIndex();
		// 경험치는 점수의 1/10, 다음 레벨까지 남은 만큼까지. 레벨업하면 그 레벨의 보상 코인
		int level = UserDataManager.Instance.currentLevel;
		// With a score of 1234 the gain is 123, capped at the room left: 450 of 500 gives 50. The
		// reward row uses the level read before addExp.
		if (UserDataManager.Instance.addExp(Mathf.Min(mScore / 10, UserDataManager.Instance.currentMaxExp - UserDataManager.Instance.currentExp))) {
			mRewardMoney += GameDataManager.Instance.getExpData(level).moneyReward;
		}

		// Wicked stages stop here: no score is saved and no map rewards are given.
		if (mMapData.getStageType() == EStageType.WickedStage) {
			GameDataManager.Instance.saveWickedStageIndex(index, true);
			mClearedStatus = EGameClearedStatus.Finished;
			return;
		}

		UserDataManager.Instance.saveScore(index, mScore);
		// Replays save their score but neither advance progress nor grant map rewards.
		if (mEntranceType != EGameEntranceType.LatestStageOnMap) {
			mClearedStatus = EGameClearedStatus.Finished;
			return;
		}

		// Progress becomes the next index; a map with a bossID of 0 or more reports ClearedBoss.
		GameDataManager.Instance.saveIndex(index + 1, true);
		mClearedStatus = mMapData.bossID >= 0 ? EGameClearedStatus.ClearedBoss : EGameClearedStatus.ClearedNormal;

		foreach (OnMapRewardData reward in GameDataManager.Instance.getOnMapRewardDatasWithMapID(index)) {
			// A reward for which saveGetReward returns false is skipped.
			if (!UserDataManager.Instance.saveGetReward(reward.index, index)) {
				continue;
			}
			switch (reward.type) {
			case EOnMapRewardType.Money:
				mRewardMoney += reward.rewardValue;
				break;
			case EOnMapRewardType.Stamina:
				UserDataManager.Instance.addHeart(reward.rewardValue);
				break;
			case EOnMapRewardType.Item_BeforeGame:
				UserDataManager.Instance.buyItem(Utility.FindItemType(reward.rewardValue, EItemKindType.Booster), true);
				break;
			case EOnMapRewardType.Item_InGame:
				UserDataManager.Instance.buyItem(Utility.FindItemType(reward.rewardValue, EItemKindType.InGame), true);
				break;
			}
		}
	}
	#endregion

	#region listeners
	// 콜백 중에 리스너가 추가/삭제될 수 있으므로 복사본으로 호출
	private IGameManager[] listeners {
		get { return listenerList.ToArray(); }
	}

	public void addGameManagerListener(IGameManager _listener)
	{
		// A listener registered twice is still called once.
		if (!listenerList.Contains(_listener)) {
			listenerList.Add(_listener);
		}
	}

	public void removeGameManagerListener(IGameManager _listener)
	{
		listenerList.Remove(_listener);
	}

	public void clearGameManagerListenerList()
	{
		listenerList.Clear();
	}
	#endregion
}
