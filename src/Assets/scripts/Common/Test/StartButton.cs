/*
 * Clicking stores the test-version flag and loads the map scene.
 */
using UnityEngine;

public class StartButton : MonoBehaviour {

	public bool testVersion;

	void OnClick() {
		UserDataManager.Instance.isTestVersion = testVersion;
		
		
		Application.LoadLevel("map");
	}
}
