/*
 * On click, finds the scene's MapSceneManager and calls mapSceneUnselected.
 */
using UnityEngine;

public class MapBackButton : MonoBehaviour {
	
	void OnClick() {
		MapSceneManager sceneManager = FindObjectOfType(typeof(MapSceneManager)) as MapSceneManager;
		
		sceneManager.mapSceneUnselected();
	}
}
