using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class OptionJobsTests
{
	static void Run(params string[] lines) { Program.Run(new StringReader(string.Join("\n", lines)), TextWriter.Null); }
	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	// from the intro to stage 1 of the map, started
	static void ToGame()
	{
		Run("call IntroSceneManager startGame", "wait 2", "call MapSceneManager mapSceneSelected 4", "wait 1", "call GameStartPopup startGame", "wait 4");
	}

	// a move the board offers, swiped on the screen as a finger would
	static void PlayOneMove()
	{
		List<Tile> move = Find<TileManager>().tilesCanBeMatched(false);
		Vector2 a = Screen(move[0]), b = Screen(move[1]);
		Run("press TileManager " + a.x + " " + a.y, "drag TileManager " + b.x + " " + b.y, "release TileManager " + b.x + " " + b.y, "wait 3");
	}

	static Vector2 Screen(Tile t)
	{
		Vector2 p = t.transform.localPosition, w = Utility.WindowSize;
		return new Vector2(Mathf.Round((p.x / w.x + 0.5f) * UnityEngine.Screen.width), Mathf.Round((p.y / w.y + 0.5f) * UnityEngine.Screen.height));
	}

	[Fact]
	public void J14_OptionMenuSavesTogglesPagesTipsAndExitsPerScene()
	{
		GameStart.Fresh();
		Engine.Run(5f);
		Run("click OptionButton", "wait 1", "call OptionButton optionButtonClicked", "wait 1");
		Assert.True(Find<OptionButton>().buttonBundleObject.activeSelf);
		MapSceneSound sound = Find<MapSceneSound>();
		Run("call OptionPopup bgmButtonClicked", "call OptionPopup sfxButtonClicked", "call OptionPopup pushButtonClicked", "call OptionPopup creditButtonClicked");
		Assert.Equal("option_icon_6", Find<OptionPopup>().bgmIconSprite.spriteName);
		Assert.False(Utility.loadValue<bool>("bgm_on_off") || Utility.loadValue<bool>("sfx_on_off") || Utility.loadValue<bool>("push_on_off"));
		Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.clip == sound.defaultBGM && a.isPlaying);
		Run("call OptionPopup bgmButtonClicked", "call OptionPopup closeButtonClicked", "wait 1");
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip == sound.defaultBGM && a.isPlaying);

		// tips: next, next (last: "Got it!"), then it closes; other menu buttons wait while it is open
		Run("call OptionButton tipButtonClicked", "wait 1", "call OptionButton optionButtonClicked", "call OptionTipPopup okButtonClicked", "call OptionTipPopup okButtonClicked");
		OptionTipPopup tips = Find<OptionTipPopup>();
		Assert.Null(Find<OptionPopup>());
		Assert.Equal("Got it!", tips.buttonLabel.text);
		Assert.Same(tips.tipTextureList[2], tips.currentTipTexture.mainTexture);
		Run("call OptionTipPopup okButtonClicked", "wait 1", "call OptionButton exitButtonClicked");
		Assert.True(Engine.QuitRequested);

		// on the map the exit waits for the daily bonus popup to close, then goes to the intro
		Run("call IntroSceneManager startGame", "wait 2", "call OptionButton exitButtonClicked", "wait 2");
		Assert.Equal("map", Application.loadedLevelName);
		Run("call DailyBonusCell getButtonClicked", "wait 2", "call OptionButton exitButtonClicked", "wait 2");
		Assert.Equal("intro", Application.loadedLevelName);

		// leaving an untouched stage gives the heart back; after a move it asks first
		ToGame();
		Assert.Equal(4, UserDataManager.Instance.currentHeart);
		Run("call OptionButton exitButtonClicked", "wait 2");
		Assert.Equal("map", Application.loadedLevelName);
		Assert.Equal(5, UserDataManager.Instance.currentHeart);
		Run("call MapSceneManager mapSceneSelected 4", "wait 1", "call GameStartPopup startGame", "wait 4");
		PlayOneMove();
		Assert.True(GameManager.Instance.isGamePlayed);
		Run("call OptionButton exitButtonClicked", "wait 1", "call OutGamePopup popupRetryClicked", "wait 1");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.NotNull(Find<GameStartPopup>());
		Assert.Equal(4, UserDataManager.Instance.currentHeart);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void J15_AchievementsShowProgressAndGiveAClearedStepsRewardOnce()
	{
		GameStart.Fresh();
		Engine.Run(5f);
		// four stages cleared with three stars: 12 of the 10 stars of the first star step
		for (int i = 0; i < 4; i++) UserDataManager.Instance.saveScore(i, 100000);
		int coins = UserDataManager.Instance.money;
		Run("click OptionButton", "wait 1", "call OptionButton achieveButtonClicked", "wait 1");
		AchievementItemCell[] cells = Object.FindObjectsOfType<AchievementItemCell>();
		AchievementItemCell star = cells.First(c => c.spriteIcon.spriteName == "achievement_cat_star"), dwarf = cells.First(c => c.spriteIcon.spriteName == "achievement_cat_dwarf");
		Assert.Equal("12/10", star.labelGoalStatus.text);
		Assert.Equal("0/5", dwarf.labelGoalStatus.text);
		Assert.False(dwarf.objectRewardButton.activeSelf);
		Assert.True(star.objectRewardButton.activeSelf);
		star.SendMessage("onRewardButtonClicked");
		Run("wait 2");
		Assert.Equal(coins + 300, UserDataManager.Instance.money);
		Assert.Equal("12/30", star.labelGoalStatus.text);
		Assert.Equal(Localization.Get("achievement_star_2"), star.labelName.text);
		Assert.False(star.objectRewardButton.activeSelf);
		Assert.Equal("1/9", Find<AchievementPopup>().labelClearStatus.text);

		// the platform's list opens once the player signs in
		UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform platform = (UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform)Social.Active;
		Run("call AchievementPopup onGameCenterButtonClicked");
		Assert.Equal(0, platform.shownUI);
		platform.user.mayAuthenticate = new UnityEngine.SocialPlatforms.UserProfile();
		Run("call AchievementPopup onGameCenterButtonClicked");
		Assert.Equal(1, platform.shownUI);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}
}
