/*
 * Starts background music and two snow effects when the intro fade-out finishes. startGame clears
 * the just-started save flag and then moves to the map scene.
 */
using UnityEngine;

public class IntroSceneManager : MonoBehaviour {
	private UIAtlas atlas;
	
	void Awake()
	{
		IntroSceneTransformManager.fadeOutEndEvent += fadeOutEnded;
	}
	
	void Start () {
		
	}

    private void fadeOutEnded()
	{
		
		MapSceneSound.Play.playBGM();
		
		// Unsubscribing makes the handler run only once and releases the static event's reference
		// to this component.
		IntroSceneTransformManager.fadeOutEndEvent -= fadeOutEnded;
		
		IntroSceneEffectManager effectManager = IntroSceneEffectManager.Instance;
	    if (effectManager != null)
	    {
            effectManager.makeEffectObj(effectManager.objSnow, new Vector3(-100f, 350f, 0f), effectManager.gameObject, false);
            effectManager.makeEffectObj(effectManager.objSnow2, new Vector3(0f, 350f, 0f), effectManager.gameObject, false);
            
	    }
	}
	
	public void startGame()
	{
		moveScene();
	}
	
	private void moveScene()
	{
		// The flag is cleared before the scene transition begins.
		if(ProcessSaveManager.sharedManager.isGameJustStarted)
		{
			ProcessSaveManager.sharedManager.isGameJustStarted = false;
		}
		
		IntroSceneTransformManager.moveScene("map");
	}
	
	private void OnPress(bool _isDown) {
		if(_isDown) {
			Debug.Log ("OnPress(true)");
		} else {
			Debug.Log ("OnPress(false)");
		}
	}
}
