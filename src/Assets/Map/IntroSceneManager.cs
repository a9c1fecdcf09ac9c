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
		
		IntroSceneTransformManager.fadeOutEndEvent -= fadeOutEnded;
		
		IntroSceneEffectManager _Instance = IntroSceneEffectManager.Instance;
	    if (_Instance != null)
	    {
            _Instance.makeEffectObj(_Instance.objSnow, new Vector3(-100f, 350f, 0f), _Instance.gameObject, false);
            _Instance.makeEffectObj(_Instance.objSnow2, new Vector3(0f, 350f, 0f), _Instance.gameObject, false);
            
	    }
	}
	
	public void startGame()
	{
		moveScene();
	}
	
	private void moveScene()
	{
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
