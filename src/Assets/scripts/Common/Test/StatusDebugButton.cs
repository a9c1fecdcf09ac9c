/*
 * Clicking logs the game status, warning instead if logging returns false.
 */
using UnityEngine;

public class StatusDebugButton : MonoBehaviour {
	void OnClick() {
		string message = "CURRENT STATUS : " + GameManager.Instance.gameStatus.ToString();
		
		if(!LogManager.Log(message)) {
			CGLog.Warning(message);
		}
	}
}
