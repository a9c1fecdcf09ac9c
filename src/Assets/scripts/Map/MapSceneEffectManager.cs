/*
 * Holds the map scene's particle systems and the unlocked-ticket effect object as inspector
 * fields, and exposes the shared effect manager instance cast to this type.
 */
using UnityEngine;

public class MapSceneEffectManager : SceneEffectManager
{
    public ParticleSystem levelUp;
    public ParticleSystem unlockMap;
    public ParticleSystem mapHere;
    
    public GameObject objTicketUnlocked;
    
    public ParticleSystem bossOpenEffect;
    public ParticleSystem starGetEffect;
	
	public static new MapSceneEffectManager Instance{
		get{ return SceneEffectManager.Instance as MapSceneEffectManager; }
	}
}
