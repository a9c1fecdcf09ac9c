/*
 * An intro-scene effect manager with two snow objects and a typed shared Instance.
 */
using UnityEngine;

public class IntroSceneEffectManager : SceneEffectManager {
	

    public GameObject objSnow;
	
	public GameObject objSnow2;
	
	public static new IntroSceneEffectManager Instance { get { return (IntroSceneEffectManager)SceneEffectManager.Instance; } }
    
    
}
