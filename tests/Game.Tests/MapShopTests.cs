using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameStart;

[Collection("game")]
public class MapShopTests
{
	[Fact]
	public void CoinHudOpensTheGemShopPricedByTheStoreAndOnlyAPaidAnswerAddsCoins()
	{
		Map();
		Run("click CoinManager; wait 1");
		GemBuyPopup popup = Find<GemBuyPopup>();
		GemButton[] rows = popup.popupObject.GetComponentsInChildren<GemButton>();
		Assert.Equal(GameDataManager.Instance.allGemData.Count, rows.Length);
		for (int i = 0; i < rows.Length; i++)
			Assert.Equal(AndroidInAppPurchaseManager.storeProducts.Find(p => p.SKU == GameDataManager.Instance.allGemData[i].inAppPurchaseProductSKUID).price, rows[i].priceLabel.text);

		Run("call buttonSample(Clone) buyButtonClicked");
		Assert.Equal(Localization.Get("buy_item"), rows[0].priceLabel.text);
		Run("call buttonSample(Clone) buyButtonClicked; wait 0.2");
		Assert.Equal("RELOAD", rows[0].priceLabel.text);
		Assert.Equal(1000, UserDataManager.Instance.money);

		AndroidInAppPurchaseManager.answerPaidForTest = true;
		try {
			Run("call buttonSample(Clone) buyButtonClicked; call buttonSample(Clone) buyButtonClicked; wait 0.2");
		} finally {
			AndroidInAppPurchaseManager.answerPaidForTest = false;
		}
		Assert.Equal(1000 + GameDataManager.Instance.allGemData[0].coin, UserDataManager.Instance.money);
		Run("wait 1");
		Assert.Equal(UserDataManager.Instance.money.ToString(), Find<CoinManager>().labelCoin.text);
		Assert.True(popup == null);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void UnlockedItemsAreGivenOnceStockedByTapAndBoughtWithCoins()
	{
		Map();
		UserDataManager user = UserDataManager.Instance;
		// stage 1 unlocks two items: each popup's OK gives one, stocked for the game
		Run("click INDEX:0/1-1; wait 2; click okButton; wait 2; click okButton; wait 1");
		Assert.Equal(1, user.getItemCount(EItemType.BGame_M4));
		Assert.Equal(1, user.getItemCount(EItemType.BGame_M5));
		Run("click buttonSample(Clone)");
		Assert.Equal(new[] { EItemType.BGame_M5 }, GameManager.Instance.getItemsByStatus(EItemStatus.Stocked));
		Run("click buttonSample(Clone)");
		Assert.Equal(2, GameManager.Instance.getItemsByStatus(EItemStatus.Stocked).Count);

		// the game uses them; back on the map a line bomb is bought, a cross bomb costs more than is left
		Run("call GameStartPopup startGame; wait 2; call OptionButton exitButtonClicked; wait 2; click INDEX:0/1-1; wait 1");
		Assert.Equal(0, user.getItemCount(EItemType.BGame_M4));
		Run("click buttonSample(Clone); call ItemBuyComponent okButtonClicked; call ItemBuyComponent okButtonClicked; wait 3");
		Assert.Equal(100, user.money);
		Assert.Equal(1, user.getItemCount(EItemType.BGame_M4));
		Assert.Equal("1", Find<GameStartPopup>().itemComponent.GetComponentsInChildren<ItemButton>()[0].countLabel.text);
		Assert.Null(Find<GemBuyPopup>());
		Run("click buttonSample(Clone)#2; call ItemBuyComponent okButtonClicked; call ItemBuyComponent okButtonClicked; wait 1");
		Assert.Equal(100, user.money);
		Assert.Equal(0, user.getItemCount(EItemType.BGame_M5));
		Assert.NotNull(Find<GemBuyPopup>());
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void ReachedChapterTicketIsBoughtWithCoinsAndShowsItsStory()
	{
		Map(() => GameDataManager.Instance.saveIndex(14, true));
		// stage 15 waits behind the ticket: a tap on it opens nothing
		Run("click INDEX:14/2-1; wait 1");
		Assert.Null(Find<GameStartPopup>());
		Run("click ticketButtonSample(Clone)");
		TicketData ticket = GameDataManager.Instance.getTicketData(14);
		TicketBuyPopup buy = Find<TicketBuyPopup>();
		Assert.Contains("chapter 2", buy.episodeLabel.text);
		Assert.Contains(ticket.price.ToString(), buy.episodeLabel.text);

		// too few coins: the gem shop opens, the ticket stays locked
		Run("call TicketBuyPopup buyButtonClicked; wait 1");
		Assert.NotNull(Find<GemBuyPopup>());
		Assert.False(ProcessSaveManager.sharedManager.isTicketUnlocked(ticket));
		Assert.Equal(1000, UserDataManager.Instance.money);

		Run("click CoinAddButton; click CoinAddButton; call TicketBuyPopup buyButtonClicked");
		Assert.True(ProcessSaveManager.sharedManager.isTicketUnlocked(ticket));
		Assert.Equal(3000 - ticket.price, UserDataManager.Instance.money);
		Assert.StartsWith("Chapter 2 is unlocked!", Find<TicketUnlockedPopup>().episodeLabel.text);
		Run("call TicketUnlockedPopup okButtonClicked; wait 9");
		MapTicketButton button = Find<MapTicketButton>();
		Assert.True(button.isUnlocked);
		Assert.Equal(ticket.quote, button.storyLabel.text);

		// the map goes on to stage 2-1, now opened by a tap too; its game shows chapter 2's background
		Run("wait 3; call GameStartPopup cancelButtonClicked; wait 1; click INDEX:14/2-1; wait 1");
		Assert.Equal(GameDataManager.Instance.getMapData(14), GameManager.mapData);
		Run("call GameStartPopup startGame; wait 3");
		Assert.Equal("game", Application.loadedLevelName);
		BackgroundManager background = Find<BackgroundManager>();
		Assert.Same(background.textures[1], background.GetComponent<UITexture>().mainTexture);

		// past the last stage, the last chapter's ticket sells nothing: its popup only tells of more to come
		Map(() => GameDataManager.Instance.saveIndex(18, true));
		Run("click ticketButtonSample(Clone)#2; wait 1");
		Assert.NotNull(Find<LastTicketPopup>());
		Assert.Null(Find<TicketBuyPopup>());
		Run("call LastTicketPopup okButtonClicked; wait 2");
		Assert.Null(Find<LastTicketPopup>());
		Assert.Equal(18, GameDataManager.Instance.maxReachedIndex);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void DailyBonusGivesTodaysRewardAdvancesTheDayThenCountsDown()
	{
		Map();
		DailyBonusCell[] cells = Find<DailyBonusPopup>().popupObject.GetComponentsInChildren<DailyBonusCell>();
		Assert.Equal(7, cells.Length);
		Assert.Equal(new[] { "Day 1", "100 Coins" }, new[] { cells[0].dayLabel.text, cells[0].nameLabel.text });
		Assert.Equal("Line Bomb", cells[2].nameLabel.text);
		Assert.True(cells[0].getButton.gameObject.activeSelf);
		Assert.False(cells[1].getButton.gameObject.activeSelf);

		// the coin still flies when the player leaves the map: it is kept
		Run("call dbCellSample(Clone) getButtonClicked; wait 0.4; call OptionButton exitButtonClicked; wait 2; call IntroSceneManager startGame; wait 3");
		Assert.Equal(1100, UserDataManager.Instance.money);
		Assert.Equal("1100", Find<CoinManager>().labelCoin.text);
		Assert.Equal(1, UserDataManager.Instance.dailyBonusCount);
		Assert.False(UserDataManager.Instance.canDailyBonusGet);
		Assert.Null(Find<DailyBonusPopup>());

		// back from the background the button counts down to tomorrow
		Engine.Pause(true);
		Engine.Pause(false);
		DailyBonusManager manager = Find<DailyBonusManager>();
		Assert.Equal("item_locked", manager.buttonBGSprite.spriteName);
		int shown = manager.timerLabel.text.Split(':').Aggregate(0, (t, n) => t * 60 + int.Parse(n));
		Assert.InRange((DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds - shown, -1, 3);

		// tapping it now opens the popup with nothing to get
		Run("call DailyBonusManager dbGetButtonClicked; wait 2");
		Assert.Empty(Find<DailyBonusPopup>().popupObject.GetComponentsInChildren<DailyBonusCell>());
		Assert.Equal(1100, UserDataManager.Instance.money);
		Assert.Equal(1, UserDataManager.Instance.dailyBonusCount);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void WickedStageStartsOnlyOnceEveryFriendSlotIsInvited()
	{
		Map(() => GameDataManager.Instance.saveIndex(4, true));
		WickedStageSelectButton select = Find<WickedStageSelectButton>();
		Assert.Equal("1", select.nLabel.text);
		Assert.Equal(0, select.mapData.getIndex());

		// not signed in: start blinks the description, the invite finds nobody
		Run("click WickedStageSelectButton; wait 1; call WickedStageGameStartPopup startGame; call listInviteButtons0 onClickInviteButton; wait 1");
		WickedStageGameStartPopup popup = Find<WickedStageGameStartPopup>();
		Assert.Equal(new Color(1f, 0f, 0f), popup.descriptionLabel.color);
		Assert.DoesNotContain(popup.listInviteButtons, b => b.IsSendInvitation());
		Assert.Equal("map", Application.loadedLevelName);

		FB.SignInForTest("fb-me", "Me", new System.Collections.Generic.Dictionary<string, string> { { "fb-ann", "Ann" }, { "fb-bob", "Bob" }, { "fb-cid", "Cid" } });
		try {
			Run("call listInviteButtons0 onClickInviteButton; wait 1");
		} finally {
			FB.SignOutForTest();
		}
		Assert.Equal(new[] { "fb-ann", "fb-bob", "fb-cid" }, popup.listInviteButtons.Select(b => b.getInvitationId()));
		Assert.Equal(Localization.Get("wickedstage_ready"), popup.descriptionLabel.text);
		Run("call WickedStageGameStartPopup startGame; wait 3");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal(EStageType.WickedStage, GameManager.mapData.getStageType());
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	// the latest stage won through the game's own counters, then back to the map as the result popup goes
	static void Win(int chapter, int level, Action<GameManager> win)
	{
		GameManager gm = GameManager.Instance;
		GameDataManager.Instance.saveIndex(GameDataManager.Instance.getMapData(chapter, level).getIndex(), true);
		gm.readyGame(chapter, level, EGameEntranceType.LatestStageOnMap, false);
		gm.startGame();
		win(gm);
		gm.clearStageAfterGame();
		SceneTransformManager.moveScene("map");
		Run("wait 4");
	}

	[Fact]
	public void ReviewAndEventPopupsOnTheWayNoticesAndHuds()
	{
		Map();
		Run("call dbCellSample(Clone) getButtonClicked; wait 2");
		LevelManager level = Find<LevelManager>();
		Assert.Equal(new[] { "1", "0 / 100" }, new[] { level.levelLabel.text, level.expLabel.text });
		Run("click LevelManager");
		Assert.Equal(1f, level.expLabel.alpha);

		// the notices panel pages through its two notices
		Run("click NotificationButton; wait 1");
		NotificationPopup notices = Find<NotificationPopup>();
		Assert.Equal("1/2", notices.notiCountLabel.text);
		Run("call NotificationPopup nextButtonClicked");
		Assert.Equal("2/2", notices.notiCountLabel.text);
		Run("call NotificationPopup closeButtonClicked; wait 1");
		Assert.True(notices == null);

		// stage 3 won: exp and coins on the HUDs, the way to stage 4 asks for a review; "no" is remembered
		Win(1, 3, gm => { gm.addScore(1500); while (!gm.isGameOver) { gm.stockMoveCount(); gm.releaseStockedMoveCount(); } });
		level = Find<LevelManager>();
		Assert.Equal(UserDataManager.Instance.currentLevel.ToString(), level.levelLabel.text);
		Assert.Equal(UserDataManager.Instance.currentExp + " / " + UserDataManager.Instance.currentMaxExp, level.expLabel.text);
		Assert.Equal(UserDataManager.Instance.money.ToString(), Find<CoinManager>().labelCoin.text);
		Assert.NotNull(Find<ReviewPopup>());
		Run("call ReviewPopup noButtonClicked; wait 2");
		Assert.True(UserDataManager.Instance.isNotShowReview());
		Assert.Equal("Reach 1500 points", Find<GameStartPopup>().goalLabel.text);

		// stage 7 won: the battle story in the mirror, then one move on to stage 8
		Win(1, 7, gm => gm.addDwarfRemovedCount(3));
		SceneTransformManager scene = Find<SceneTransformManager>();
		Assert.Equal("The Huntsman blocks the way!", scene.labels[0].text);
		Run("call SceneTransformManager nextButtonClicked; wait 6");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<GameStartPopup>());

		// stage 10 won (its one marble gathered): the wicked stage notice; OK is remembered and opens the wicked stage
		Win(1, 10, gm => gm.addMarbleHaveCount(-1, 1));
		NotiEventPopup notice = Find<NotiEventPopup>();
		Assert.Equal("Wicked Stage", notice.labelTitle.text);
		Run("call NotiEventPopup okButtonClicked; wait 2");
		Assert.True(UserDataManager.Instance.isConfirmedEventPopup(GameDataManager.Instance.getStageEventData(10).index));
		Assert.NotNull(Find<WickedStageGameStartPopup>());
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}
}
