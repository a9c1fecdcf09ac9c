using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class MapShopJobsTests
{
	static void Play(string commands)
	{
		Program.Run(new StringReader(commands.Replace("; ", "\n")), TextWriter.Null);
	}

	// a new save on the map
	static void Map()
	{
		GameStart.Fresh();
		Play("wait 6; call IntroSceneManager startGame; wait 3");
	}

	static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

	[Fact]
	public void J8_CoinHudOpensTheGemShopPricedByTheStoreAndOnlyAPaidAnswerAddsCoins()
	{
		Map();
		Play("click CoinManager; wait 1");
		GemBuyPopup popup = Find<GemBuyPopup>();
		GemButton[] rows = popup.popupObject.GetComponentsInChildren<GemButton>();
		Assert.Equal(GameDataManager.Instance.allGemData.Count, rows.Length);
		for (int i = 0; i < rows.Length; i++)
			Assert.Equal(AndroidInAppPurchaseManager.storeProducts.Find(p => p.SKU == GameDataManager.Instance.allGemData[i].inAppPurchaseProductSKUID).price, rows[i].priceLabel.text);

		Play("call buttonSample(Clone) buyButtonClicked");
		Assert.Equal(Localization.Get("buy_item"), rows[0].priceLabel.text);
		Play("call buttonSample(Clone) buyButtonClicked; wait 0.2");
		Assert.Equal("RELOAD", rows[0].priceLabel.text);
		Assert.Equal(1000, UserDataManager.Instance.money);

		AndroidInAppPurchaseManager.answerPaidForTest = true;
		try {
			Play("call buttonSample(Clone) buyButtonClicked; call buttonSample(Clone) buyButtonClicked; wait 0.2");
		} finally {
			AndroidInAppPurchaseManager.answerPaidForTest = false;
		}
		Assert.Equal(1000 + GameDataManager.Instance.allGemData[0].coin, UserDataManager.Instance.money);
		Play("wait 1");
		Assert.True(popup == null);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void J9_UnlockedItemsAreGivenOnceStockedByTapAndBoughtWithCoins()
	{
		Map();
		UserDataManager user = UserDataManager.Instance;
		// stage 1 unlocks two items: each popup's OK gives one, stocked for the game
		Play("click INDEX:0/1-1; wait 2; click okButton; wait 2; click okButton; wait 1");
		Assert.Equal(1, user.getItemCount(EItemType.BGame_M4));
		Assert.Equal(1, user.getItemCount(EItemType.BGame_M5));
		Play("click buttonSample(Clone)");
		Assert.Equal(new[] { EItemType.BGame_M5 }, GameManager.Instance.getItemsByStatus(EItemStatus.Stocked));
		Play("click buttonSample(Clone)");
		Assert.Equal(2, GameManager.Instance.getItemsByStatus(EItemStatus.Stocked).Count);

		// the game uses them; back on the map a line bomb is bought, a cross bomb costs more than is left
		Play("call GameStartPopup startGame; wait 2; call OptionButton exitButtonClicked; wait 2; click INDEX:0/1-1; wait 1");
		Assert.Equal(0, user.getItemCount(EItemType.BGame_M4));
		Play("click buttonSample(Clone); call ItemBuyComponent okButtonClicked; call ItemBuyComponent okButtonClicked; wait 3");
		Assert.Equal(100, user.money);
		Assert.Equal(1, user.getItemCount(EItemType.BGame_M4));
		Assert.Equal("1", Find<GameStartPopup>().itemComponent.GetComponentsInChildren<ItemButton>()[0].countLabel.text);
		Assert.Null(Find<GemBuyPopup>());
		Play("click buttonSample(Clone)#2; call ItemBuyComponent okButtonClicked; call ItemBuyComponent okButtonClicked; wait 1");
		Assert.Equal(100, user.money);
		Assert.Equal(0, user.getItemCount(EItemType.BGame_M5));
		Assert.NotNull(Find<GemBuyPopup>());
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void J10_ReachedChapterTicketIsBoughtWithCoinsAndShowsItsStory()
	{
		GameStart.Fresh();
		Play("wait 6");
		GameDataManager.Instance.saveIndex(14, true);
		Play("call IntroSceneManager startGame; wait 3; click ticketButtonSample(Clone)");
		TicketData ticket = GameDataManager.Instance.getTicketData(14);
		TicketBuyPopup buy = Find<TicketBuyPopup>();
		Assert.Contains("chapter 2", buy.episodeLabel.text);
		Assert.Contains(ticket.price.ToString(), buy.episodeLabel.text);

		// too few coins: the gem shop opens, the ticket stays locked
		Play("call TicketBuyPopup buyButtonClicked; wait 1");
		Assert.NotNull(Find<GemBuyPopup>());
		Assert.False(ProcessSaveManager.sharedManager.isTicketUnlocked(ticket));
		Assert.Equal(1000, UserDataManager.Instance.money);

		Play("click CoinAddButton; click CoinAddButton; call TicketBuyPopup buyButtonClicked");
		Assert.True(ProcessSaveManager.sharedManager.isTicketUnlocked(ticket));
		Assert.Equal(3000 - ticket.price, UserDataManager.Instance.money);
		Assert.StartsWith("Chapter 2 is unlocked!", Find<TicketUnlockedPopup>().episodeLabel.text);
		Play("call TicketUnlockedPopup okButtonClicked; wait 9");
		MapTicketButton button = Find<MapTicketButton>();
		Assert.True(button.isUnlocked);
		Assert.Equal(ticket.quote, button.storyLabel.text);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}
}
