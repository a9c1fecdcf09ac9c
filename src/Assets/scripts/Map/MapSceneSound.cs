/*
 * Plays map-scene music and effects through SoundManager, and Play finds the scene's instance on
 * each access.
 */
using UnityEngine;

public class MapSceneSound : SoundManager
{    
    public AudioClip defaultBGM;
    
    public AudioClip[] sfxList;
    
    public static MapSceneSound Play
    {
        get
        {
            return FindObjectOfType(typeof(MapSceneSound)) as MapSceneSound;
        }
    }
    
    void Start()
    {
        storedBGM = defaultBGM;
    }
    
    public void playBGM()
    {
        playBGM(defaultBGM);
    }
    
    public void playSound(EMapSceneSound _sound)
    {
        if(!OptionManager.sharedManager.sfx)
        {
            return;
        }
        
        // sfxList must follow EMapSceneSound's order, since the enum value is used as the index.
        soundCanPlay(sfxList[(int)_sound], false);
    }
}
