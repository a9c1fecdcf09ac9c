using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Covers the intro scene with a dark sprite that fades out on entry, optionally after an intro
/// animation, and fades back in before another scene loads.
/// </summary>
public class IntroSceneTransformManager : MonoBehaviour {
	public UISprite darkness;
	public SceneLoadingObject loadingObject;
	
	/// <summary>
	/// Each tween uses half of this, 0.2 seconds.
	/// </summary>
	private float fadeTime;
	private float appearAlpha;
	private string sceneName;
	/// <summary>
	/// True during either fade. It disables effectAllowed and turns away further scene moves.
	/// </summary>
	private bool fading;
	
	public static event Action fadeOutEndEvent ;
	
	public AfterEffectAnimation introAnimation;
	
	public bool effectAllowed { get { return (!fading); } }
	
	void Awake() {
		fadeTime = 0.4f;
		appearAlpha = 1f;
		if(introAnimation != null)
		{
			introAnimation.gameObject.SetActive(false);
		}
		darkness.alpha = appearAlpha;
		darkness.transform.localPosition = Vector3.zero;
		
		// The intro animation plays only when the game has just started; otherwise the dark sprite
		// fades out after 0.06 seconds.
		if( ProcessSaveManager.sharedManager.isGameJustStarted && introAnimation != null )
		{
			StartCoroutine(MirrorAnimationCoroutine());
		}
		else
		{
			this.Invoke("fadeOutDark", 0.06f);
		}
	}
	
	private IEnumerator MirrorAnimationCoroutine()
	{
		yield return new WaitForSeconds(0.8f);
		
		if(introAnimation != null)
		{
			introAnimation.currentFrame = 0;
			introAnimation.gameObject.SetActive(true);
			introAnimation.Play();
			
			// Playback stops at frame 16 and holds there for 2 seconds before resuming to the end,
			// after which the screen fades in.
			while(introAnimation.currentFrame < 16)
			{
				yield return null;
			}
			
			if(introAnimation.currentFrame == 16)
			{
				introAnimation.Stop();
				introAnimation.currentFrame = 16;
				
				yield return new WaitForSeconds(2f);
			}
			
			introAnimation.Play();
			
			while(introAnimation.isPlaying)
			{
				yield return null;
			}
			
			fadeOutDark();
		}
	}
	
	private void fadeOutDark()
	{
		if(introAnimation != null)
		{
			introAnimation.gameObject.SetActive(false);
		}
		fading = true;
		// NGUI calls the finish method by its name on eventReceiver, so renaming fadeOutEnded
		// would silently stop the end event.
		TweenAlpha tween = TweenAlpha.Begin(darkness.gameObject, fadeTime * 0.5f, 0f);
		tween.callWhenFinished= "fadeOutEnded";
		tween.eventReceiver=this.gameObject;
	}

	private void fadeOutEnded()
	{
		fading=false;
		ProcessSaveManager.sharedManager.sceneWillChange = false;
		if(fadeOutEndEvent != null)
		{
			
			fadeOutEndEvent();
		}
	}

	/// <summary>
	/// Falls back to a direct, unfaded load when no manager exists or _moveScene returns false.
	/// </summary>
	public static void moveScene(string _name)
	{
		bool check = true;
		IntroSceneTransformManager manager = FindObjectOfType(typeof(IntroSceneTransformManager)) as IntroSceneTransformManager;

		if(manager == null)
		{
			check = false;
		}
		else
		{
			check = manager._moveScene(_name);
		}

		if(!check)
		{
			Application.LoadLevel(_name);
		}

	}

	public bool _moveScene(string _name) {
		
		if(darkness == null)
		{
			return false;
		}
		
		// A still-visible dark sprite, as during the opening fade, makes the caller load the scene
		// at once.
		if(darkness.alpha > 0.0f)
		{
			return false;
		}
	    // A move requested during a fade is dropped. It returns true so moveScene does not load
	    // directly.
	    if(fading)
        {
            return true;
        }
		fading=true;
		sceneName = _name;
		
		removeAllEffect();
		
		// The loading object is brought into view for every target except "log".
		if(loadingObject != null && !_name.Equals("log"))
		{
			loadingObject.transform.localPosition = Vector3.zero;
		}
		
		ProcessSaveManager.sharedManager.sceneWillChange = true;
		
		darkness.gameObject.SetActive(true);
		darkness.transform.localPosition = Vector3.zero;
		TweenAlpha tween = TweenAlpha.Begin(darkness.gameObject, fadeTime * 0.5f, appearAlpha);
		tween.callWhenFinished = "fadeInEnded";
		tween.eventReceiver = this.gameObject;
        return true;
	}
	
	private void fadeInEnded()
	{
		// Started by its string name, so the coroutine's name must stay in step with this call.
		StartCoroutine ("loadSceneAsync");
	}
	
	private void removeAllEffect()
	{
		SceneEffectManager effectManager = FindObjectOfType(typeof(SceneEffectManager)) as SceneEffectManager;
		if(effectManager != null)
		{
			effectManager.destroyAllEffects();
		}
	}
	
	private IEnumerator loadSceneAsync()
	{
		
		AsyncOperation loadStart = Application.LoadLevelAsync(sceneName);
		
		yield return loadStart;
		
		while(true)
		{
			List<GameObject> list = new List<GameObject>();
			list.Add(null);
			yield return null;
		}
	}
}
