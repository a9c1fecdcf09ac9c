/*
 * Copies GameManager's current status into this public field every frame.
 */
using UnityEngine;

public class GameManagerViewer : MonoBehaviour{

	public EGameStatus gameStatus;

	void Update(){
		gameStatus = GameManager.Instance.gameStatus;
	}
}
