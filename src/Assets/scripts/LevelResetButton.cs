/*
 * On click, asks UserDataManager to reset the level experience.
 */
using UnityEngine;

public class LevelResetButton : MonoBehaviour {	
	void OnClick() {
		UserDataManager.Instance.resetLevelExp();		
	}
}
