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
        
        int _idx = (int)_sound;
        AudioClip _se = sfxList[_idx];
        soundCanPlay(_se, false);
    }
}
