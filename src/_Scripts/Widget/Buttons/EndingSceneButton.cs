/*
 * When NGUI sends a click, this loads the scene named map.
 */
using UnityEngine;

public class EndingSceneButton : MonoBehaviour {

	void OnClick () {

		Application.LoadLevel("map");
	}
}
