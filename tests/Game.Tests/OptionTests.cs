using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameStart;

[Collection("game")]
public class OptionTests
{
	// a move the board offers, swiped on the screen as a finger would
	static void PlayOneMove()
	{
		List<Tile> move = Board.tilesCanBeMatched(false);
		Swipe(move[0], move[1]);
		Run("wait 3");
	}

	[Fact]
	public void OptionMenuSavesTogglesPagesTipsAndExitsPerScene()
	{
		Fresh();
		Engine.Run(5f);
		// a press on the dark background closes the open menu
		Run("click OptionButton", "wait 1", "press darkSprite 240 400", "release darkSprite 240 400", "wait 1");
		Assert.False(Find<OptionButton>().buttonBundleObject.activeSelf);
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
		Run("call DailyBonusCell getButtonClicked", "wait 2", "call OptionButton exitButtonClicked", "wait 0.1", "call OptionButton exitButtonClicked");
		// a second tap while the screen darkens waits for the same fade
		Assert.Equal("map", Application.loadedLevelName);
		Run("wait 2");
		Assert.Equal("intro", Application.loadedLevelName);

		// leaving an untouched stage gives the heart back; after a move it asks first (stage 4 has no tutorial)
		GameDataManager.Instance.saveIndex(3, true);
		Run("call IntroSceneManager startGame", "wait 2", "call MapSceneManager mapSceneSelected 4", "wait 1", "call GameStartPopup startGame", "wait 4");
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
	public void AchievementsShowProgressAndGiveAClearedStepsRewardOnce()
	{
		Fresh();
		Engine.Run(5f);
		// four stages cleared with three stars: 12 of the 10 stars of the first star step (claimed in the intro, whose effects are not the map's)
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
		Assert.Equal(new[] { true, false, false }, star.spStep.Select(s => s.gameObject.activeSelf));
		Assert.False(star.objectRewardButton.activeSelf);
		Assert.Equal("1/9", Find<AchievementPopup>().labelClearStatus.text);

		// the platform's list opens once the player signs in
		UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform platform = (UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform)Social.Active;
		Run("call AchievementPopup onGameCenterButtonClicked");
		Assert.Equal(0, platform.shownUI);
		// a platform achievement reached while signed out is reported once signed in
		AGAchievementManager.sharedManager.addValue(EAchievementType.BuyCoin);
		platform.user.mayAuthenticate = new UnityEngine.SocialPlatforms.UserProfile();
		Run("call AchievementPopup onGameCenterButtonClicked");
		Assert.Equal(1, platform.shownUI);
		AGAchievementManager.sharedManager.addValue(EAchievementType.BuyCoin);
		Assert.Equal(new[] { "CgkI_achievement_buycoin" }, platform.achievements);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	// the leaderboard's rows, top down: "rank name stars"
	static string Rows()
	{
		return string.Join(", ", Object.FindObjectsOfType<RankItemCell>().Select(c => c.labelRank.text + " " + c.labelName.text + " " + c.labelScore.text).OrderBy(r => r));
	}

	[Fact]
	public void LeaderboardSortsFriendsByStarsAndIsRebuiltOnLoginAndLogout()
	{
		Fresh();
		Engine.Run(5f);
		Run("call IntroSceneManager startGame", "wait 2", "call DailyBonusCell getButtonClicked", "wait 2");
		// two friends played on this device before: Ann with 3 stars, Bob with 9
		UserDataManager.Instance.saveScore(0, 100000);
		Run("facebook f1:Ann,me:Me", "click FacebookButton", "wait 3", "click FacebookButton", "wait 1");
		UserDataManager.Instance.saveScore(1, 100000);
		UserDataManager.Instance.saveScore(2, 100000);
		Run("facebook f2:Bob,me:Me", "click FacebookButton", "wait 3", "click FacebookButton", "wait 1");
		UserDataManager.Instance.saveScore(3, 100000);

		Run("facebook me:Me,f1:Ann,f2:Bob", "click OptionButton", "wait 1", "call OptionButton leaderBoardButtonClicked", "wait 1");
		Assert.Equal("", Rows());
		Run("click FacebookButton", "wait 3");
		Assert.Equal("1. Me 12, 2. Bob 9, 3. Ann 3", Rows());
		Run("click FacebookButton", "wait 1");
		Assert.Equal("", Rows());
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void EverythingSavedIsBackAfterARestartWithTheHeartsChargedMeanwhile()
	{
		Fresh();
		Engine.Run(5f);
		Run("click OptionButton", "wait 1", "call OptionButton optionButtonClicked", "call OptionPopup bgmButtonClicked", "call OptionPopup closeButtonClicked", "wait 1");
		Run("call IntroSceneManager startGame", "wait 2", "call DailyBonusCell getButtonClicked", "wait 2");
		UserDataManager user = UserDataManager.Instance;
		user.buyItem(EItemType.BGame_M5, false);
		user.saveScore(0, 5000);
		GameDataManager.Instance.saveIndex(1, true);
		ProcessSaveManager.sharedManager.setTicketUnlocked(0);
		AchievementExManager.sharedManager.addValue(AchievementExManager.ACHIV_CATEGORY_DWARF, 2);
		Run("call MapSceneManager mapSceneSelected 2", "wait 1", "call GameStartPopup startGame", "wait 2");
		string saved = string.Join(" ", user.currentHeart, user.money, user.getItemCount(EItemType.BGame_M5), user.getMaxScoreDic()[0], user.dailyBonusCount, user.dailyBonusPhase);
		Assert.Equal("4", saved.Split(' ')[0]);

		// quit in the game; back after one charge time and ten seconds
		string seconds = "afB()E%(^TYdfh3a547tuyjSFHGHADf";
		Utility.saveValue<double>(seconds, Utility.loadValue<double>(seconds) - user.heartChargeTime - 10);
		Restart();
		Engine.Run(5f);
		user = UserDataManager.Instance;
		Assert.Equal("5" + saved.Substring(1), string.Join(" ", user.currentHeart, user.money, user.getItemCount(EItemType.BGame_M5), user.getMaxScoreDic()[0], user.dailyBonusCount, user.dailyBonusPhase));
		Assert.Equal(1, GameDataManager.Instance.maxReachedIndex);
		Assert.Equal(0, ProcessSaveManager.sharedManager.getLastUnlockedTicketIndex());
		Assert.Equal(2, AchievementExManager.sharedManager.getValue(AchievementExManager.ACHIV_CATEGORY_DWARF));
		Assert.False(OptionManager.sharedManager.bgm);
		Assert.True(OptionManager.sharedManager.sfx);
		Run("call IntroSceneManager startGame", "wait 2");
		Assert.Null(Find<DailyBonusPopup>());
		Assert.Equal(user.money.ToString(), Find<CoinManager>().labelCoin.text);

		// two hearts used, back after one charge time and ten seconds: 4, also after one more restart
		user.useHeart(2);
		Utility.saveValue<double>(seconds, Utility.loadValue<double>(seconds) - user.heartChargeTime - 10);
		Restart();
		Engine.Run(1f);
		Restart();
		Engine.Run(1f);
		user = UserDataManager.Instance;
		Assert.Equal(4, user.currentHeart);
		// a heart used while charging keeps the ten seconds charged: back 295 seconds later, a heart more
		user.useHeart(1);
		Utility.saveValue<double>(seconds, Utility.loadValue<double>(seconds) - user.heartChargeTime + 5);
		Restart();
		Engine.Run(1f);
		Assert.Equal(4, UserDataManager.Instance.currentHeart);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void DebugButtonsResetAndRefreshWhatTheySay()
	{
		Fresh();
		Engine.Run(5f);
		Run("call IntroSceneManager startGame", "wait 2", "call DailyBonusCell getButtonClicked", "wait 2");
		UserDataManager user = UserDataManager.Instance;
		CoinManager coins = Find<CoinManager>();
		LevelManager level = Find<LevelManager>();
		Run("click CoinAddButton");
		Assert.Equal("2100", coins.labelCoin.text);
		Run("click GemResetButton");
		Assert.Equal("0", coins.labelCoin.text);
		user.addExp(150);
		user.currentHeart = 2;
		Assert.Equal("2", level.levelLabel.text);
		Run("click LevelResetButton", "click StaminaResetButton");
		Assert.Equal("1", level.levelLabel.text);
		Assert.Equal(5, user.currentHeart);

		// progress, best scores and tickets back to the start, the map redrawn
		user.saveScore(0, 5000);
		GameDataManager.Instance.saveIndex(2, true);
		ProcessSaveManager.sharedManager.setTicketUnlocked(0);
		Run("click ProcessResetButton");
		Assert.Equal(0, GameDataManager.Instance.maxReachedIndex);
		Assert.Empty(user.getMaxScoreDic());
		Assert.Equal(-1, ProcessSaveManager.sharedManager.getLastUnlockedTicketIndex());
		user.addExp(150);
		GameDataManager.Instance.saveIndex(2, true);
		Run("click ResetButton", "click ResetLogButton", "click StatusDebugButton");
		Assert.Equal(0, GameDataManager.Instance.maxReachedIndex);
		Assert.Equal("1", level.levelLabel.text);

		Run("click TestModeButton", "click TestModeToggleButton", "wait 1");
		Assert.Equal("TEST ON !", Find<TestModeButton>().label.text);
		Assert.True(user.isTestVersion);
		Assert.Equal(200f, Find<TestModeToggleButton>().console.transform.localPosition.x);

		// the tables downloaded again from the data server, the achievements' progress dropped
		AchievementExManager.sharedManager.addValue(AchievementExManager.ACHIV_CATEGORY_DWARF, 2);
		Assert.False(File.Exists(SaveFile("mapdata-table")));
		Run("click RefreshButton", "wait 2");
		Assert.StartsWith("<?xml", File.ReadAllText(SaveFile("mapdata-table")));
		Assert.Equal(0f, Find<DataLoaderComponent>().darkness.alpha);
		Assert.Equal(0, AchievementExManager.sharedManager.getValue(AchievementExManager.ACHIV_CATEGORY_DWARF));
		// with the data server down the refresh ends all the same, the saved tables kept
		string table = File.ReadAllText(SaveFile("mapdata-table"));
		GameServer.Stop();
		Run("click RefreshButton", "wait 2");
		Assert.Equal(0f, Find<DataLoaderComponent>().darkness.alpha);
		Assert.Equal(table, File.ReadAllText(SaveFile("mapdata-table")));
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}
}
