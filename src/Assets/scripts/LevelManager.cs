/*
 * Shows the player's level and experience. Start fills the level label, gauge and experience text
 * from the UserDataManager singleton, sets the gauge without animation, and registers for change
 * callbacks. expChanged animates the gauge and levelChanged updates the level. OnDestroy
 * unregisters the callbacks.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour, IUserDataManager {
	public UILabel levelLabel;
	
	public GaugeSprite gauge;
	public UILabel expLabel;
		
	void Start() {
		UserDataManager manager = UserDataManager.Instance;
		
		levelLabel.text = manager.currentLevel.ToString();
		
		// The float cast keeps the division from truncating: 30 of 120 experience gives a gauge
		// fill of 0.25 rather than 0.
		float percent = (float)manager.currentExp / manager.currentMaxExp;
		gauge.setPercent(percent, false);
		
		UserDataManager.Instance.addMessageReceiver(this);
		
		expLabel.text = manager.currentExp.ToString() + " / " + manager.currentMaxExp.ToString();
		expLabel.alpha = 0f;
	}
	
	public void expChanged(int _curExp, int _maxExp, int _addedExp) {
		float percent = (float)_curExp / _maxExp;
		gauge.setPercent(percent, true);
		
		expLabel.text = _curExp.ToString() + " / " + _maxExp.ToString();
	}
	
	public void heartChanged(int _heart) { }
	public void moneyChanged(int _money) { }
	
	public void levelChanged(int _level) {
		levelLabel.text = _level.ToString();
	}
	
	void OnDestroy() {
		UserDataManager.Instance.removeMessageReceiver(this);
	}
	
	void OnClick() {
		expLabel.alpha = expLabel.alpha == 0f ? 1f : 0f;
	}
}
