/*
 * Game-scene sound manager that picks clips by using EGameSceneSound and EGameSceneBGM values as
 * indices into the sfxList and bgmList inspector arrays. Sound effects are skipped when SFX is off
 * in the options. They are also skipped when onlyObrivikSoundPlay is set and the sound is not in
 * the list built by initSoundManager. sfxCount goes up when the base class accepts a clip and down
 * in sfxEnded.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSceneSound : SoundManager {
	private static GameSceneSound __instance;
	
	public AudioClip[] sfxList;
	public AudioClip[] bgmList;
	
	private int sfxCount = 0;
	
	/// <summary>
	/// Filled only in initSoundManager, and consulted only while onlyObrivikSoundPlay is true.
	/// </summary>
	private List<EGameSceneSound> obrivikMadeSoundList;
	
	public bool onlyObrivikSoundPlay = false;
	
	public static GameSceneSound Instance {
		get {
			if (__instance == null) {
				__instance = FindObjectOfType<GameSceneSound>();
			}
			return __instance;
		}
	}
	
	protected override void initSoundManager() {
		base.initSoundManager();
	
		
		// for debug
		obrivikMadeSoundList = new List<EGameSceneSound>();

		obrivikMadeSoundList.Add(EGameSceneSound.BlockTouch);
		obrivikMadeSoundList.Add(EGameSceneSound.BlockMatched);
		obrivikMadeSoundList.Add(EGameSceneSound.GetStar);
		obrivikMadeSoundList.Add(EGameSceneSound.ResultStarAppear);
		obrivikMadeSoundList.Add(EGameSceneSound.BossMagic);
		obrivikMadeSoundList.Add(EGameSceneSound.AimNormal);
		obrivikMadeSoundList.Add(EGameSceneSound.AimCombo);
		obrivikMadeSoundList.Add(EGameSceneSound.PopupAppear);
		obrivikMadeSoundList.Add(EGameSceneSound.M4Shoot);
		obrivikMadeSoundList.Add(EGameSceneSound.M5Shoot);
		obrivikMadeSoundList.Add(EGameSceneSound.M6Shoot_1st);
		obrivikMadeSoundList.Add(EGameSceneSound.M6Shoot_2nd);
		obrivikMadeSoundList.Add(EGameSceneSound.CreateM4);
		obrivikMadeSoundList.Add(EGameSceneSound.CreateM5);
		obrivikMadeSoundList.Add(EGameSceneSound.CreateM6);
		obrivikMadeSoundList.Add(EGameSceneSound.BlockDrop);
		obrivikMadeSoundList.Add(EGameSceneSound.TutorialPopupAppear);
		obrivikMadeSoundList.Add(EGameSceneSound.CoinCollection);
		obrivikMadeSoundList.Add(EGameSceneSound.HelpDwarf);
		obrivikMadeSoundList.Add(EGameSceneSound.FreeDwarf);
		obrivikMadeSoundList.Add(EGameSceneSound.CommonButtonClick);
		obrivikMadeSoundList.Add(EGameSceneSound.SettingButtonClick);
		obrivikMadeSoundList.Add(EGameSceneSound.ResultFail);
		obrivikMadeSoundList.Add(EGameSceneSound.ResultSuccess);
		obrivikMadeSoundList.Add(EGameSceneSound.GoalComplete);
		obrivikMadeSoundList.Add(EGameSceneSound.ExplosiveAppear);
		obrivikMadeSoundList.Add(EGameSceneSound.ExplosiveShoot);
		obrivikMadeSoundList.Add(EGameSceneSound.Shuffle);
		obrivikMadeSoundList.Add(EGameSceneSound.BossHandAppear);
		obrivikMadeSoundList.Add(EGameSceneSound.DecayEffect);
		obrivikMadeSoundList.Add(EGameSceneSound.PartyTime);
		obrivikMadeSoundList.Add(EGameSceneSound.BarAppear);
	}
	
	private bool obrivikAllowed(EGameSceneSound _s) {
		if (!onlyObrivikSoundPlay) {
			return true;
		}
		// With the flag set, only sounds added in initSoundManager pass.
		return obrivikMadeSoundList.Contains(_s);
	}
	
	private bool multipleSFXAllowed(EGameSceneSound _s) {
		if (sfxCount < 2) {
			return true;
		}
		else {
			return true;
		}
	}
	
	private float volume(EGameSceneSound _s) {
		return 1f;
	}
	
	public void playSound(EGameSceneSound _s) {
		if (!OptionManager.sharedManager.sfx) {
			return;
		}
		
		if (!multipleSFXAllowed(_s)) {
			return;
		}
		
		if (!obrivikAllowed(_s)) {
			return;
		}

		// calculate right sfx index number
		int clipIndex = (int)_s;
		AudioClip c = sfxList[clipIndex];
		
		bool shouldForce = false;
		if (soundCanPlay(c, volume(_s), shouldForce)) {
			// Counted only when soundCanPlay accepts the clip, to pair with the decrement in
			// sfxEnded.
			sfxCount++;
		}
	}
	
	public void stopSound(EGameSceneSound _s) {
		if (!OptionManager.sharedManager.sfx) {
			return;
		}
		
		this.stopLoopSFX(sfxList[(int)_s]);
	}
	
	
	protected override void sfxEnded() {
		sfxCount--;
	}
	
	/// <summary>
	/// Match sounds sit in consecutive slots starting at BlockMatched. Phase 1 plays BlockMatched,
	/// phase 3 plays the slot two after it, and phases above 8 reuse the eighth slot. Phases start
	/// at 1.
	/// </summary>
	public void playBlockMatchSound(int _phaseCount) {
		if (!OptionManager.sharedManager.sfx) {
			return;
		}
		
		if (!obrivikAllowed(EGameSceneSound.BlockMatched)) {
			return;
		}

		int addedPhase = _phaseCount;
		int maxPhase = 8;
		if (addedPhase > maxPhase) {
			addedPhase = maxPhase;
		}
		
		int clipIndex = (int)EGameSceneSound.BlockMatched + addedPhase - 1;
		AudioClip c = sfxList[clipIndex];
		
		if (soundCanPlay(c, volume(EGameSceneSound.BlockMatched), false)) {
			sfxCount++;
		}
	}
	
	/// <summary>
	/// Only stores the clip in the base class's storedBGM, and playDefaultBGM plays it later.
	/// </summary>
	public void setDefaultBGM(EGameSceneBGM _b) {
		storedBGM = bgmList[(int)_b];
	}
	
	public void playDefaultBGM() {
		this.playBGM(storedBGM);
	}
	
	public void playBGM(EGameSceneBGM _b) {
		playBGM(bgmList[(int)_b]);
	}
}
