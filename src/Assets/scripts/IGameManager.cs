// GameManager 이벤트 리스너
public interface IGameManager
{
	void timeTicked(int _second);
	void addScore(int _addedScore, int _currentScore);
	void addCount(int _addedCount, int _currentCount);
	/// <summary>
	/// Gives both the increment and the running total. TileManager.comboAnimation takes the same
	/// parameters and ignores totals below 2.
	/// </summary>
	void phaseCountAdded(int _addedPhaseCount, int _currentPhaseCount, ETileType _explosiveType);
	void bombShootCountChanged(int _delta, int _bombCount);
	void marbleCountChanged(int _delta, int _marbleCount, int _marbleID);
	void alienCountChanged(int _delta, int _alienCount);
	void dwarfCountChanged(int _delta, int _dwarfCount, int _reqDwarfCount);
	/// <summary>
	/// endingEffectReady subtracts the final move count from the move limit to get the moves left.
	/// </summary>
	void endGame(int _finalScore, int _finalMoveCount, bool _isSuccess);
	void goalSucceeded(EGameSuccessType _successType);
	/// <summary>
	/// openingFlagMoveEnded also calls this directly after setting Starting, to begin the first
	/// drop.
	/// </summary>
	void tileMoveEnded();
	void itemAction(EItemType _type, EItemStatus _status);
	void missionCountChanged(int _curTotalMissionCount, int _maxTotalMissionCount, GameMissionChecker _checker);
	void mirrorCountChanged(int _currentMirrorCount, int _maxMirrorCount);
	void eachTileMoveEnded(bool isSwitch);
}
