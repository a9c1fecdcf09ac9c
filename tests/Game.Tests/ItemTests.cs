using System.Linq;
using UnityEngine;
using Xunit;
using static GameStart;

[Collection("game")]
public class ItemTests
{
	// a fresh save whose progress reached the stage (the game's save API), then the map's stage button
	static void SelectStage(int index, string button)
	{
		Fresh();
		Engine.Run(6f);
		GameDataManager.Instance.saveIndex(index, true);
		Run("call IntroSceneManager startGame;wait 2;click " + button + ";wait 2");
	}

	static string Oks(int n) { return string.Concat(Enumerable.Repeat("click okButton;wait 1.8;", n)); }

	[Fact]
	public void InGameItemsOfTheTableAreReadiedUsedAndTheirCountsSaved()
	{
		SelectStage(5, "INDEX:5/1-6");
		// each newly unlocked item pops up once and gives one free: four on the map, four in the game
		Run(Oks(4) + "call GameStartPopup startGame;wait 6;" + Oks(4) + "wait 1");
		GameManager gm = GameManager.Instance;
		TileManager tm = TileManager.Instance;
		ItemButton[] buttons = Object.FindObjectsOfType<ItemButton>();
		Assert.Equal(new[] { EItemType.InGame_RemoveOneArea, EItemType.InGame_Shuffle, EItemType.InGame_RemoveAreas, EItemType.InGame_M5 }, buttons.Select(b => b.itemData.itemType));
		Assert.Equal("1", buttons[0].countLabel.text);

		// pickaxe: aim at tile (4,4) (the press puts the aim there), let go off the board (the aim stays), confirm on the bar: that tile is removed, the count is spent and saved
		Run("click buttonSample(Clone);press TileManager 240 400");
		Assert.Equal(Utility.PositionWithRowNCol(4, 4), tm.pickaxeAimSprite.transform.localPosition);
		Run("drag TileManager 240 790;release TileManager 240 790");
		Assert.Equal(EGameStatus.TouchItemUsing, gm.gameStatus);
		Tile aimed = tm.getTile(4, 4);
		Run("call GameSceneItemUsingUIManager okButtonClicked;wait 3");
		Assert.NotSame(aimed, tm.getTile(4, 4));
		Assert.Equal(EGameStatus.Stopped, gm.gameStatus);
		Assert.Equal(0, UserDataManager.Instance.getItemCount(EItemType.InGame_RemoveOneArea));
		Assert.False(Utility.loadDictionary<EItemType, int>("dkdlxpavkdlfdlfma").ContainsKey(EItemType.InGame_RemoveOneArea));
		// none left: the tap opens the buy panel instead
		Run("click buttonSample(Clone)");
		Assert.True(buttons[0].buyComponent.visible);
		Assert.Equal(EGameStatus.Stopped, gm.gameStatus);
		Assert.Equal("Pickaxe", buttons[0].buyComponent.nameLabel.text);
		// bought with coins (Buy, then confirm): the toast, then the new count
		int coins = UserDataManager.Instance.money;
		Run("call ItemBuyComponent okButtonClicked;call ItemBuyComponent okButtonClicked");
		Assert.Equal("Purchase completed!", Find<BuyCompletePopup>().titleLabel.text);
		Run("wait 1");
		Assert.Equal(coins - buttons[0].itemData.price, UserDataManager.Instance.money);
		Assert.Equal("1", buttons[0].countLabel.text);

		// shuffle, hammer (confirm bar) and cross bomb
		UICamera.Click(buttons[1].gameObject);
		Engine.Step();
		Assert.Equal(EGameStatus.Shuffling, gm.gameStatus);
		Engine.Run(4f);
		int score = gm.getScore();
		UICamera.Click(buttons[2].gameObject);
		Run("call GameSceneItemUsingUIManager okButtonClicked;wait 5");
		Assert.True(gm.getScore() > score);
		int bombs = tm.getAllTile().Count(t => t.getTileType() == ETileType.Bomb_M5);
		UICamera.Click(buttons[3].gameObject);
		Engine.Step();
		Assert.Equal(bombs + 1, tm.getAllTile().Count(t => t.getTileType() == ETileType.Bomb_M5));
		Engine.Run(2f);

		// add range, deactivate virus, freeze gravity: readied by their buttons
		Run("click ItemUseButton_InGame_AddRange;click ItemUseButton_InGame_DeactivateVirus;click ItemUseButton_InGame_FreezeGravity");
		Assert.Subset(gm.getItemsByStatus(EItemStatus.Used).ToHashSet(), new[] { EItemType.InGame_Shuffle, EItemType.InGame_RemoveAreas, EItemType.InGame_M5,
			EItemType.InGame_AddRange, EItemType.InGame_DeactivateVirus, EItemType.InGame_FreezeGravity }.ToHashSet());
		Assert.Equal(0, UserDataManager.Instance.getItemCount(EItemType.InGame_Shuffle) + UserDataManager.Instance.getItemCount(EItemType.InGame_M5));

		// stage 1-13 offers the other table items: bomb shuffle, combo boost (a 7-combo explosive) and big bomb, then a big bomb bought with coins
		SelectStage(12, "INDEX:12/1-13");
		Run(Oks(4) + "call GameStartPopup startGame;wait 6;call TutorialDialogueLayer okButtonClicked;wait 2;" + Oks(4) + "wait 1");
		gm = GameManager.Instance;
		tm = TileManager.Instance;
		buttons = Object.FindObjectsOfType<ItemButton>();
		Assert.Equal(new[] { EItemType.InGame_RemoveOneArea, EItemType.InGame_BombShuffle, EItemType.InGame_8Combo, EItemType.InGame_M6 }, buttons.Select(b => b.itemData.itemType));
		UICamera.Click(buttons[1].gameObject);
		Engine.Step();
		Assert.Equal(EGameStatus.Shuffling, gm.gameStatus);
		Engine.Run(4f);
		UICamera.Click(buttons[2].gameObject);
		Assert.Equal(1, tm.getAllTile().Count(t => t.getTileType() == ETileType.Explosive_7COMBO));
		Engine.Run(2f);
		bombs = tm.getAllTile().Count(t => t.getTileType() == ETileType.Bomb_M6);
		UICamera.Click(buttons[3].gameObject);
		Assert.Equal(bombs + 1, tm.getAllTile().Count(t => t.getTileType() == ETileType.Bomb_M6));
		Engine.Run(2f);
		UserDataManager.Instance.addMoney(500);
		Run("click buttonSample(Clone)#4;call ItemBuyComponent okButtonClicked;call ItemBuyComponent okButtonClicked;wait 1");
		Assert.Equal(300, UserDataManager.Instance.money);
		Assert.Equal("1", buttons[3].countLabel.text);
		Run("click buttonSample(Clone)#4");
		Assert.Equal(bombs + 2, tm.getAllTile().Count(t => t.getTileType() == ETileType.Bomb_M6));
		// a message with an item type argument
		Run("call buttonSample(Clone)#4 setItemType InGame_M5");
		Assert.Equal(EItemType.InGame_M5, buttons[3].itemData.itemType);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void TutorialLayersInOrderAndTheGuidedMoveOnlyAllowsTheShownTiles()
	{
		// stage 1-1 on a new save: dialogue (game paused), the guide with its dialogue, the last dialogue
		Fresh();
		Engine.Run(6f);
		Run("call IntroSceneManager startGame;wait 2;click INDEX:0/1-1;wait 1;call GameStartPopup startGame;wait 5");
		TileTutorialManager tut = Find<TileTutorialManager>();
		Assert.Equal(ETutorialStatus.Paused, tut.tutorialStatus);
		Assert.Equal(0f, Time.timeScale);
		TutorialDialogueLayer dialogue = Find<TutorialDialogueLayer>();
		Assert.Equal("Welcome! The Wicked Queen\nhas cursed the forest.", dialogue.label.text);
		Assert.Equal("Next", dialogue.buttonLabel.text);
		Run("call TutorialDialogueLayer okButtonClicked;wait 5");
		Assert.NotNull(Find<TutorialGuideLayer>());
		Assert.Equal("Swap two tiles to line up\n3 of the same colour.", Find<TutorialDialogueLayer>().label.text);
		Run("call TutorialGuideLayer okButtonClicked;wait 1");
		Assert.Equal("Great! Reach the target score\nbefore you run out of moves.", Find<TutorialDialogueLayer>().label.text);
		Run("call TutorialDialogueLayer okButtonClicked;wait 1");
		Assert.Equal(ETutorialStatus.Completed, tut.tutorialStatus);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Find<TutorialLayer>());

		// stage 1-2: after the dialogue only the shown pair may be swapped, then the bomb shot is shown
		SelectStage(1, "INDEX:1/1-2");
		Run("call GameStartPopup startGame;wait 5;call TutorialDialogueLayer okButtonClicked;wait 1");
		tut = Find<TileTutorialManager>();
		TileManager tm = TileManager.Instance;
		Tile held = tut.holdedTile, target = tut.targetTile;
		int r = held.getRow(), c = held.getCol();
		Tile other = new[] { tm.getTile(r + 1, c), tm.getTile(r - 1, c), tm.getTile(r, c + 1), tm.getTile(r, c - 1) }.First(t => t != null && t != target);
		Swipe(held, other);
		Run("wait 1");
		Assert.Equal(EGameStatus.Stopped, GameManager.Instance.gameStatus);
		Assert.Same(held, tm.getTile(r, c));
		Assert.Equal(ETutorialDataType.BombMake, Find<TutorialBombShootLayer>().dataType);
		Swipe(held, target);
		Run("wait 3");
		Assert.Equal(ETutorialDataType.BombShoot, Find<TutorialBombShootLayer>().dataType);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void ContinueOfferCountsDownPaidContinuesWithTimeAndBonusBombUnpaidFails()
	{
		// stage 1-9 has 90 seconds; its clock runs out
		SelectStage(8, "INDEX:8/1-9");
		Run("call GameStartPopup startGame;wait 6");
		GameManager gm = GameManager.Instance;
		UILabel limit = Find<GameSceneUIManager>().limitLabel;
		// no coins for a pickaxe: the gem shop opens (the store's coin packs load) and is closed
		UserDataManager.Instance.money = 0;
		Run("click buttonSample(Clone);call ItemBuyComponent okButtonClicked;call ItemBuyComponent okButtonClicked;wait 1;call GemBuyPopup popupClosed;wait 1");
		gm.update(90f);
		Run("wait 2");
		BuyMoreChancePopup offer = Find<BuyMoreChancePopup>();
		Assert.Equal("Get 15 more seconds\nand keep playing!", offer.descLabel.text);
		Assert.Equal("boss_me_bomb_4_0", offer.bonusSprite.spriteName);
		Run("wait 1");
		Assert.Equal("3 : 00", offer.timerLabel.text);

		// the store answers with the coin packs but without the offer's product: the button is back and the countdown goes on
		GoogleProductTemplate extra = AndroidInAppPurchaseManager.storeProducts.Find(p => p.SKU.EndsWith("extratime"));
		AndroidInAppPurchaseManager.storeProducts.Remove(extra);
		try {
			Run("call BuyMoreChancePopup itemBought;wait 0.2");
		} finally {
			AndroidInAppPurchaseManager.storeProducts.Add(extra);
		}
		Assert.Equal("Play on", offer.buyBtnLabel.text);
		Assert.True(offer.buyBtnLabel.gameObject.activeSelf);
		Run("wait 1");
		Assert.Equal("2 : 00", offer.timerLabel.text);

		// a test's paid answer: the first tap asks the price, the second buys; play goes on with 15 s and a line bomb
		AndroidInAppPurchaseManager.answerPaidForTest = true;
		try {
			Run("call BuyMoreChancePopup itemBought;wait 0.2");
			Assert.Equal("$0.99", offer.buyBtnLabel.text);
			Run("call BuyMoreChancePopup itemBought;wait 2");
		} finally {
			AndroidInAppPurchaseManager.answerPaidForTest = false;
		}
		Assert.True(offer == null);
		Assert.Equal(EGameEndingStatus.NotEnded, gm.endingStatus);
		Assert.Equal("0:14", limit.text);
		Assert.Contains(TileManager.Instance.getAllTile(), t => t.getTileType() == ETileType.Bomb_M4);

		// out of time again: billing answers unpaid, the countdown runs out and the game fails
		gm.update(15f);
		Run("wait 2;call BuyMoreChancePopup itemBought;wait 0.2;call BuyMoreChancePopup itemBought;wait 0.2");
		offer = Find<BuyMoreChancePopup>();
		Assert.Equal("Play on", offer.buyBtnLabel.text);
		Run("wait 8");
		Assert.True(offer == null);
		Assert.Equal(EGameEndingStatus.Failed, gm.endingStatus);
		Assert.False(gm.isGameSucceeded);
		Run("wait 7");
		Assert.NotNull(Find<ResultPopup>());
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void BackKeyClosesTheTopPopupThenTakesTheOptionMenusExit()
	{
		Fresh();
		Engine.Run(6f);
		Run("call IntroSceneManager startGame;wait 2;call DailyBonusCell getButtonClicked;wait 2;click INDEX:0/1-1;wait 2");
		// the newly unlocked item popups on the start popup: the back key takes each one's OK (one free item)
		Assert.Equal("Line Bomb", Find<ItemUnlockPopup>().itemNameLabel.text);
		Run("key escape;wait 2");
		Assert.Equal(1, UserDataManager.Instance.getItemCount(EItemType.BGame_M4));
		Assert.Equal("Cross Bomb", Find<ItemUnlockPopup>().itemNameLabel.text);
		Run("key escape;wait 2");
		Assert.Null(Find<ItemUnlockPopup>());
		// an empty slot tapped by mistake opens the buy panel: the back key closes only that
		ItemButton empty = Object.FindObjectsOfType<ItemButton>()[2];
		UICamera.Click(empty.gameObject);
		Assert.True(empty.buyComponent.visible);
		Run("key escape;wait 1");
		Assert.False(empty.buyComponent.visible);
		Assert.NotNull(Find<GameStartPopup>());
		// then the start popup, then the option menu's exit: the map goes back to the intro
		Run("key escape;wait 2");
		Assert.Null(Find<GameStartPopup>());
		Assert.Equal("map", Application.loadedLevelName);
		Run("key escape;wait 3");
		Assert.Equal("intro", Application.loadedLevelName);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}
}
