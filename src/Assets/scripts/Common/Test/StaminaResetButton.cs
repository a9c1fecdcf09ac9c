/*
 * Clicking resets the user's heart data.
 */
using UnityEngine;

public class StaminaResetButton : MonoBehaviour {
	
	void OnClick() {
		
		UserDataManager.Instance.resetHeartData();		
	}
}
