/*
 * Plays background music and queued sound effects through NGUITools, first checking the bgm and
 * sfx switches of OptionManager, with which it registers in Awake. Effects go through
 * soundCanPlay, which drops duplicates and queues the rest. Each queued clip schedules one sfxPlay
 * call 0.1 s later, and sfxPlay plays the oldest queued clip, tracking looping ones so they can be
 * stopped. Static helpers send UI sounds to whichever scene sound object is present, trying
 * MapSceneSound before GameSceneSound.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	public struct SFXClip {
		public AudioClip _audio;
		public float _volume;
		public bool _loop;
		public SFXClip(AudioClip audio, float volume, bool loop) {
			this._audio = audio;
			this._volume = volume;
			this._loop = loop;
		}
	}
	
	protected AudioSource currentBGM;
	protected AudioClip storedBGM;
	/// <summary>
	/// Maps each looping clip to the AudioSource playing it, so a clip has at most one tracked loop
	/// at a time.
	/// </summary>
	protected Dictionary<AudioClip, AudioSource> currentLoopSFXdic;
	protected List<SFXClip> listSFX;
	
	/**
	 * getter & setter
	 */
	public static SoundManager Instancwe {
		get {
			// Searches the scene on every access instead of caching the result, and yields null
			// when no SoundManager exists.
			return Object.FindObjectOfType(typeof(SoundManager)) as SoundManager;
		}
	}


	/**
	 * inherited functions
	 */
	void Awake() {
		OptionManager.sharedManager.soundManager = this;
		currentLoopSFXdic = new Dictionary<AudioClip, AudioSource>();
		listSFX = new List<SFXClip>();
		initSoundManager();
	}

	// Use this for initialization
	protected virtual void initSoundManager() {
	
	}
	
	protected bool soundCanPlay(AudioClip _audio, bool _loop) {
		return soundCanPlay(_audio, 1.0f, _loop);
	}
	
	/// <summary>
	/// Returns false only when effects are switched off or the clip is null. True also covers clips
	/// that were suppressed rather than queued, and a clip already waiting in listSFX is never
	/// queued twice.
	/// </summary>
	protected bool soundCanPlay(AudioClip _audio, float _volume, bool _loop) {
		if(!OptionManager.sharedManager.sfx) return false;
		if(_audio == null) return false;
		
		foreach(SFXClip sfx in listSFX) {
			if(sfx._audio.Equals(_audio)) {
				return true;
			}

            GameSceneSound gameSceneSoundInstance = GameSceneSound.Instance;
            if (gameSceneSoundInstance != null)
            {
                // A new clip in the range from BlockMatched up to, but not including, BlockDrop is
                // suppressed while a CHANGE_SPECIAL, NO_COMBINE, SpikeMakeExplosion,
                // VanishSpecial_Bridge or ClickSpecial clip is still pending.
                for (int j=(int)EGameSceneSound.BlockMatched; j<(int)EGameSceneSound.BlockDrop; j++)
                {
                    if (_audio.Equals(GameSceneSound.Instance.sfxList[j]))
                    {
                        if (sfx._audio.Equals(GameSceneSound.Instance.sfxList[(int)EGameSceneSound.CHANGE_SPECIAL]) ||
                                sfx._audio.Equals(GameSceneSound.Instance.sfxList[(int)EGameSceneSound.NO_COMBINE]) ||
                                sfx._audio.Equals(GameSceneSound.Instance.sfxList[(int)EGameSceneSound.SpikeMakeExplosion]) ||
                                sfx._audio.Equals(GameSceneSound.Instance.sfxList[(int)EGameSceneSound.VanishSpecial_Bridge]) ||
                                sfx._audio.Equals(GameSceneSound.Instance.sfxList[(int)EGameSceneSound.ClickSpecial])
                            ) 
                        {
                            return true;
                        }
                    }
                }
            }
		}
		
		SFXClip clip = new SFXClip(_audio, _volume, _loop);
		listSFX.Add(clip);
		// Each Invoke here pairs with one queued clip, so the queue drains one clip per scheduled
		// call.
		Invoke("sfxPlay", 0.1f);
		
		return true;
	}

	protected void stopLoopSFX(AudioClip _clip) {
		if(currentLoopSFXdic.ContainsKey(_clip)) {
			AudioSource currentLoopSFX = currentLoopSFXdic[_clip];
			currentLoopSFX.Stop();
			currentLoopSFXdic.Remove(_clip);
		}
	}
	
	protected void sfxPlay() {
		int sfxCount = listSFX.Count;
		if(sfxCount > 0) {
			SFXClip sfx = listSFX[0];
			AudioSource source = NGUITools.PlaySound(sfx._audio, sfx._volume, 1.0f, sfx._loop);
			if(sfx._loop) {
				// Any earlier loop of the same clip is stopped and removed first, which keeps
				// Dictionary.Add from throwing on a duplicate key.
				stopLoopSFX(sfx._audio);
				currentLoopSFXdic.Add(sfx._audio, source);
			}
			listSFX.Remove(sfx);
			// sfxEnded fires at 70% of the clip's length, for example 1.4 s into a 2 s clip,
			// before the sound has finished.
			Invoke("sfxEnded", sfx._audio.length * 0.7f);
		}
	}

	protected virtual void sfxEnded() {
		
	}

	protected void playBGM(AudioClip _audio) {
		if(!OptionManager.sharedManager.bgm) return;
		
		CGLog.Normal("Play BGM " + _audio);
		stopBGM();
		// Stopping first leaves at most one BGM source; the music loops at volume 0.38.
		currentBGM = NGUITools.PlaySound(_audio, 0.38f, 1.0f, true);
	}
	
	public void stopBGM() {
		if(currentBGM != null) {
			currentBGM.Stop();
			currentBGM = null;
		}
	}
	
	public void pauseBGM(bool _value) {
		CGLog.Normal("PAUSE " + _value);
		if(_value) {
			stopBGM();
		}
		else {
			// Resuming replays storedBGM from the start through playBGM, which again honours the
			// bgm option.
			if(storedBGM != null) {
				playBGM(storedBGM);
			}
		}
	}

	void OnDestroy() {
		OptionManager.sharedManager.disableSoundManager();
	}
	
	public static void playCoinSound() {
		MapSceneSound mapSceneSound = Object.FindObjectOfType(typeof(MapSceneSound)) as MapSceneSound;
		// A MapSceneSound in the scene takes precedence. The game-scene sound is used only when no
		// MapSceneSound exists, and nothing plays if neither is found.
		if(mapSceneSound != null) {
			mapSceneSound.playSound(EMapSceneSound.CoinUse);
		}
		else {
			GameSceneSound gameSound = GameSceneSound.Instance;
			if(gameSound != null) {
				gameSound.playSound(EGameSceneSound.CoinCollection);
			}
		}
		
	}
	
	public static void playPopupDownSound() {
		MapSceneSound mapSceneSound = Object.FindObjectOfType(typeof(MapSceneSound)) as MapSceneSound;
		if(mapSceneSound != null) {
			mapSceneSound.playSound(EMapSceneSound.PopupAppear);
		}
		else {
			GameSceneSound gameSound = GameSceneSound.Instance;
			if(gameSound != null) {
				gameSound.playSound(EGameSceneSound.PopupAppear);
			}
		}
	}
	
	public static void playOptionButtonSound() {
		MapSceneSound mapSceneSound = Object.FindObjectOfType(typeof(MapSceneSound)) as MapSceneSound;
		if(mapSceneSound != null) {
			mapSceneSound.playSound(EMapSceneSound.SettingButtonClick);
		}
		else {
			GameSceneSound gameSound = GameSceneSound.Instance;
			if(gameSound != null) {
				gameSound.playSound(EGameSceneSound.SettingButtonClick);
			}
		}
	}
	
	public static void playGameSceneSound(EGameSceneSound sound) {
		GameSceneSound gameSound = GameSceneSound.Instance;
		if(gameSound != null) {
			gameSound.playSound(sound);
		}
	}
	
	public static void playMapSceneSound(EMapSceneSound sound) {
		MapSceneSound mapSceneSound = Object.FindObjectOfType(typeof(MapSceneSound)) as MapSceneSound;
		if(mapSceneSound != null) {
			mapSceneSound.playSound(sound);
		}
	}
	
	public static void playItemSelectSound() {
		MapSceneSound mapSceneSound = Object.FindObjectOfType(typeof(MapSceneSound)) as MapSceneSound;
		if(mapSceneSound != null) {
			mapSceneSound.playSound(EMapSceneSound.ItemButtonClick);
		}
		else {
			GameSceneSound gameSound = GameSceneSound.Instance;
			if(gameSound != null) {
				gameSound.playSound(EGameSceneSound.ItemButtonClick);
			}
		}
	}
}
