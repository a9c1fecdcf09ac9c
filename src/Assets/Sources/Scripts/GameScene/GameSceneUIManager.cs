/*
 * Shows the level's limit (moves left or time left as m:ss) and a combo counter, and pulses the
 * limit object as the limit runs low. Start picks the mode from GameManager, favoring moves when
 * both are set. After that, addCount updates the moves display and timeTicked updates the time
 * display. The pulse is a pair of TweenScale callbacks that chain to each other by method name,
 * and stopAllAnimation ends the chain by tweening back to the original scale.
 */
using UnityEngine;

public class GameSceneUIManager : MonoBehaviour, IGameManager {
	
	public GameObject limitObject;
	public UILabel limitLabel;
	public UILabel limitDescLabel;
	public UILabel comboLabel;
	
	private int animationValue;
	/// <summary>
	/// Defaults to true in Start and is cleared only for a time limit; it chooses which argument
	/// resetScaleAnimation reads and whether the pulse repeats.
	/// </summary>
	private bool limitsMoveCount;
	private Vector3 originScale;
	private float scaleValue = 0;
	private float scaleTime = 0;

	/// <summary>
	/// Splits seconds into minutes and zero-padded seconds, e.g. 125 gives "2:05" and 7 gives
	/// "0:07".
	/// </summary>
	string timeString(int _second) {
		int second = _second;
		int minute = _second / 60;
		if ( minute > 0 ) {
			second -= minute * 60;
		}
		
		string returnString = minute.ToString() + ":";
		if ( second < 10 ) {
			returnString += "0";
		}
		returnString += second.ToString();
		
		return returnString;
	}
	
	// Use this for initialization
	void Start () {
		MapData mData = GameManager.mapData;
		
		int moveCount = GameManager.Instance.getMoveCountLimit();
		float time = mData.getTimeLimit();
		
		originScale = limitObject.transform.localScale;
		scaleValue = 1;
		
		string limit = string.Empty;
		string limitDesc = string.Empty;
		limitsMoveCount = true;
		
		if ( moveCount > 0 ) {
			limit = moveCount.ToString();
			limitDesc = Localization.Get( "moves_2" );
			
			scaleTime = 0.25f;
		} else if ( time > 0 ) {
			limit = timeString( (int)time );
			limitDesc = Localization.Get( "times" );
			
			limitsMoveCount = false;
			
			scaleTime = 0.34f;
		}
		
		resetScaleAnimation( moveCount, (int)time );
		
		limitLabel.text = limit;
		limitDescLabel.text = limitDesc;
		
		GameManager.Instance.addGameManagerListener(this); 
	}
	
	public void timeTicked(int _second)
	{

		// One second is added for display, while the pulse check uses the raw value.
		limitLabel.text = timeString(_second+1);
		
		resetScaleAnimation( 0, _second );
	}
	
	public void addCount(int _addedCount, int _currentCount)
	{
		int moveCount = GameManager.Instance.getMoveCountLimit();
		if ( moveCount <= 0 ) {
			return;
		}
		
		limitLabel.text = (moveCount - _currentCount).ToString();
		
		
		resetScaleAnimation( moveCount - _currentCount, 0 );
		
	}
	
	/// <summary>
	/// Pulses only when 1 to 4 units remain (5 minus remaining lies strictly between 0 and 5).
	/// Fewer left gives a bigger pulse: with 1 left, 1 + sqrt(4) * 0.21 = 1.42 times the original
	/// scale. In moves mode a timeTicked call passes 0 moves, which gives 5 and stops the pulse.
	/// </summary>
	private void resetScaleAnimation( int _moveCount, int _time ) {
		
		
		int animationHistoryCount = 5;
		int originCount = animationHistoryCount - _moveCount;
		int originTime = animationHistoryCount - _time;
		
		int animationCount = limitsMoveCount?originCount:originTime;
		if ( animationCount > 0 && animationCount < animationHistoryCount ) {
			scaleValue = 1 + Mathf.Sqrt(animationCount) * 0.21f;
			biggerAnimation();
		} else {
			stopAllAnimation();
		}
	}
	
	private void biggerAnimation() {
		TweenScale tsc = TweenScale.Begin( limitObject, scaleTime, originScale * scaleValue );
		tsc.steeperCurves = true;
		tsc.method = UITweener.Method.EaseIn;
		// NGUI calls the finish callback by name on eventReceiver, so the method name is taken
		// from a delegate instead of a literal.
		tsc.callWhenFinished = new System.Action(biggerAnimationEnded).Method.Name;
		tsc.eventReceiver = gameObject;
	}
	
	private void biggerAnimationEnded() {
		TweenScale tsc = TweenScale.Begin( limitObject, scaleTime, originScale );
		tsc.steeperCurves = true;
		tsc.method = UITweener.Method.EaseOut;
		
		
		// In moves mode the shrink calls biggerAnimation again, so the pulse loops until
		// stopAllAnimation replaces the tween. In time mode each tick starts a single pulse.
		if ( limitsMoveCount ) {
		tsc.callWhenFinished = new System.Action(biggerAnimation).Method.Name;
		tsc.eventReceiver = gameObject;
		}
	}
	
	private void stopAllAnimation() {
		scaleValue = 1;
		
		TweenScale tsc = TweenScale.Begin( limitObject, 0.1f, originScale );
		tsc.method = UITweener.Method.EaseOut;
		tsc.steeperCurves = true;
	}
	
	public void addScore(int _addedScore, int _currentScore)
	{
	}
	
	public void phaseCountAdded(int _addedPhaseCount, int _currentPhaseCount, ETileType _explosiveType)
	{
		// The label is revealed on the second phase, which is displayed as "1 Combo!".
		if ( _currentPhaseCount == 2 ) {
			comboLabel.alpha = 1;
		}
		
		comboLabel.text = (_currentPhaseCount - 1).ToString() + " Combo!";
	}
	
	public void endGame(int _finalScore, int _finalMoveCount, bool _isSuccess)
	{
		stopAllAnimation();
		
	}
	
	void OnDestroy() {
		GameManager.Instance.removeGameManagerListener(this);
	}
	
	public void goalSucceeded(EGameSuccessType _successType)
	{
	}
	
	public void treasureCountChanged(int _treasureCount)
	{
		
		
	}
	
	public void bombShootCountChanged(int _delta, int _bombCount)
	{
	}
	
	public void alienCountChanged(int _delta, int _alienCount)
	{
		
	}
	
	public void blockThrown(int _delta, int _thrownBlockCount)
	{
	}
	
	public void blockCountChanged(int _delta, int _blockCount)
	{
		
	}
	
	public void dwarfCountChanged(int _delta, int _dwarfCount, int _reqDwarfCount)
	{
	}
	
	public void marbleCountChanged(int _delta, int _marbleCount, int _marbleID)
	{
		
	}
	
	public void stockMoneyChanged(int _delta, int _stockMoney)
	{
	}
	public void tileMoveEnded() {
	}
	public void itemAction(EItemType _type, EItemStatus _status)
	{
		
	}
	public void missionCountChanged(int _curTotalMissionCount, int _maxTotalMissionCount, GameMissionChecker _checker) {
		
	}
	public void mirrorCountChanged(int _currentMirrorCount, int _maxMirrorCount)
	{
		
	}
	#region IGameManager implementation
	public void eachTileMoveEnded (bool isSwitch)
	{
	}
	#endregion
}
