/*
 * Map scene tests, each preparing a save in the callback given to Map, driving the scene with
 * scripted input strings through Run, then checking the scene's objects and ending on an empty
 * Engine.Errors. The xUnit "game" collection keeps these tests from running in parallel with the
 * other classes in that collection, which share the same game singletons and static state.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameStart;

[Collection("game")]
public class MapTests
{
	/// <summary>
	/// First throws if no button on the plate has map data with this index, so a missing stage
	/// fails the test right here.
	/// </summary>
	static MapSelectButton Button(int index) { return Find<MapPlateDraggable>().GetComponentsInChildren<MapSelectButton>().First(b => b.mapData.getIndex() == index); }

	// a new save, today's daily bonus already taken, the first stage reached, then the map
	static void MapWithBonusTaken()
	{
		Map(() => { GameDataManager.Instance.saveIndex(0, true); UserDataManager.Instance.getDailyBonus(); });
	}

	[Fact]
	public void MapLaysOutStagesWithStarsLockTorchClockTicketAndScrollsByDrag()
	{
		// stage 1's score is set to exactly its second score limit, which should light two of its
		// three stars; index 11 becomes the latest reached stage, so index 12 is the first locked
		// one.
		Map(() => {
			UserDataManager.Instance.saveScore(0, GameDataManager.Instance.getMapData(0).getScoreLimit(2));
			GameDataManager.Instance.saveIndex(11, true);
			UserDataManager.Instance.getDailyBonus();
		});

		// one select button is expected for every map data entry, locked stages included.
		Assert.Equal(GameDataManager.Instance.getAllMapData().Count, Find<MapPlateDraggable>().GetComponentsInChildren<MapSelectButton>().Length);
		// by what is asserted below, index 3 shows the clock, 11 the torch, 12 the lock, and 15 is
		// hidden behind chapter 2's ticket.
		MapSelectButton first = Button(0), timed = Button(3), blind = Button(11), locked = Button(12), chapter2 = Button(15);
		Assert.Equal("1", first.nLabel.text);
		Assert.Equal("map_icon_score", first.bgImage.spriteName);
		Assert.Equal(new[] { 1f, 1f, 0f }, first.stars.Select(s => s.alpha));
		Assert.Equal(0f, first.torchImage.alpha);
		Assert.Equal(0f, first.timeSprite.alpha);
		Assert.Equal(1f, timed.timeSprite.alpha);
		Assert.Equal(1f, blind.torchImage.alpha);
		Assert.Equal("", locked.nLabel.text);
		Assert.Equal("map_icon_lock", locked.bgImage.spriteName);
		// chapter 2 waits behind its ticket
		Assert.Equal(0f, chapter2.bgImage.alpha);
		MapTicketButton ticket = Find<MapTicketButton>();
		Assert.Equal(14, ticket.ticketData.mapID);
		Assert.False(ticket.isUnlocked);
		MapPlateDraggable plate = Find<MapPlateDraggable>();
		// the marker stands at the latest reached stage's button, offset by (2, 40).
		Assert.Equal(blind.transform.localPosition + new Vector3(2f, 40f, 0f), plate.currentPosObject.transform.localPosition);

		// a finger dragged down 100 points moves the map down as far as its top edge allows, the marker with it
		float y = plate.transform.localPosition.y;
		Vector3 gap = blind.transform.position - plate.currentPosObject.transform.position;
		// screen y falls from 600 to 500 in two 50-pixel steps, so the plate should drop by 100
		// times WindowSize.y over Screen.height; with a window height equal to the screen height
		// that is 100 units, compared to 3 decimals.
		Run("press MapPlateDraggable 240 600; drag MapPlateDraggable 240 550; drag MapPlateDraggable 240 500");
		Assert.Equal(y - 100f * Utility.WindowSize.y / Screen.height, plate.transform.localPosition.y, 3);
		// the marker keeps its world offset to the blind button, so it travels with the plate.
		Assert.Equal(0f, Vector3.Distance(gap, blind.transform.position - plate.currentPosObject.transform.position), 3);
		// a further 400-pixel drag goes past the top edge, and the plate is clamped at the
		// background height less half the window height, times the scale factor.
		Run("release MapPlateDraggable 240 500; wait 1; press MapPlateDraggable 240 500; drag MapPlateDraggable 240 100; release MapPlateDraggable 240 100; wait 1");
		Assert.Equal(-(plate.backgrounds[0].height - Utility.WindowSize.y * 0.5f) * Utility.WindowScaleFactor, plate.transform.localPosition.y, 3);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void TappedStageReadiesTheGameWithStartAndRankPopupsThatBackAndCancelClose()
	{
		Map(() => {
			UserDataManager.Instance.saveScore(0, GameDataManager.Instance.getMapData(0).getScoreLimit(1));
			UserDataManager.Instance.getDailyBonus();
		});
		MapPlateDraggable plate = Find<MapPlateDraggable>();

		// stage 2 is locked: a tap on it opens nothing
		Run("press MapPlateDraggable 150 150; release MapPlateDraggable 150 150; wait 1");
		Assert.Null(Find<GameStartPopup>());
		Assert.Equal(EMapPlateStatus.Stopped, plate.status);

		// this point hits stage 1, which readies GameManager.mapData and puts the plate in Started
		// while the start and rank popups are up.
		Run("press MapPlateDraggable 60 150; release MapPlateDraggable 60 150; wait 1");
		Assert.Equal(GameDataManager.Instance.getMapData(0), GameManager.mapData);
		GameStartPopup popup = Find<GameStartPopup>();
		Assert.Equal("Stage 1", popup.stageLabelLocal.GetComponent<UILabel>().text);
		// the label is reformatted to 2 and then back to 1, so the popup is left as it was opened.
		popup.stageLabelLocal.setStringWithValue(2);
		Assert.Equal("Stage 2", popup.stageLabelLocal.GetComponent<UILabel>().text);
		popup.stageLabelLocal.setStringWithValue(1);
		Assert.Equal("Reach 800 points", popup.goalLabel.text);
		Assert.Equal(new[] { 1f, 0f, 0f }, popup.starSprite.Select(s => s.alpha));
		Assert.Equal(4, popup.itemComponent.GetComponentsInChildren<ItemButton>().Length);
		Assert.NotNull(Find<StageRankPopup>());
		Assert.Equal(EMapPlateStatus.Started, plate.status);

		// the back button closes both popups and returns the plate to Stopped.
		Run("click MapBackButton; wait 1");
		Assert.Null(Find<GameStartPopup>());
		Assert.Null(Find<StageRankPopup>());
		Assert.Equal(EMapPlateStatus.Stopped, plate.status);

		Run("press MapPlateDraggable 60 150; release MapPlateDraggable 60 150; wait 1; call GameStartPopup cancelButtonClicked; wait 1");
		Assert.Null(Find<GameStartPopup>());
		Assert.Null(Find<StageRankPopup>());
		Assert.Equal("map", Application.loadedLevelName);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void StartSpendsAHeartAndLoadsTheGameOrOpensTheStaminaPopupWhenHeartsAreOut()
	{
		MapWithBonusTaken();
		UserDataManager user = UserDataManager.Instance;
		// with no hearts left, start opens the stamina popup instead of loading the game, and
		// nothing is spent.
		user.useHeart(user.currentHeart);
		Run("click INDEX:0/1-1; wait 1; call GameStartPopup startGame; wait 1");
		Assert.NotNull(Find<StaminaPopup>());
		Assert.Equal("map", Application.loadedLevelName);
		Assert.Equal(0, user.currentHeart);

		// the single added heart is spent by the second start, so the count is 0 again, but now
		// the game scene loads.
		user.addHeart(1);
		Run("call StaminaPopup energyCancel; wait 1; call GameStartPopup startGame; wait 2");
		Assert.Null(Find<StaminaPopup>());
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal(0, user.currentHeart);
		Assert.Equal(GameDataManager.Instance.getMapData(0), GameManager.mapData);
		Assert.NotEqual(EGameStatus.Stopped, GameManager.Instance.gameStatus);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void HeartHudCountsDownAndGetsAHeartBackPerChargeTimeUntilFull()
	{
		MapWithBonusTaken();
		UserDataManager user = UserDataManager.Instance;
		HeartManager hud = Find<HeartManager>();
		Assert.Equal("5", hud.heartLabel.text);
		Assert.Equal("FULL", hud.timeLabel.text);
		// with a 300 s charge time, one second after a heart is used the timer reads 4:59.
		float charge = GameDataManager.EtcGameData.staminaChargeTime;
		Assert.Equal(300f, charge);

		user.useHeart(2);
		Run("wait 1.1");
		Assert.Equal("3", hud.heartLabel.text);
		Assert.Equal("4:59", hud.timeLabel.text);
		// at 50 times speed, the 6.2 s wait covers about 310 game seconds, just past one charge,
		// so one heart comes back; finally restores the speed even if Run throws.
		Time.timeScale = 50f;
		try { Run("wait 6.2"); } finally { Time.timeScale = 1f; }
		Assert.Equal("4", hud.heartLabel.text);
		Assert.Equal(4, user.currentHeart);

		Time.timeScale = 50f;
		// another 300 game seconds brings the total to about 611, past the second charge at 600,
		// so the hearts are full again.
		try { Run("wait 6"); } finally { Time.timeScale = 1f; }
		Assert.Equal("5", hud.heartLabel.text);
		Assert.Equal("FULL", hud.timeLabel.text);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void StaminaPopupShowsTheTimerAndAnUnpaidRefillGivesNothing()
	{
		MapWithBonusTaken();
		UserDataManager user = UserDataManager.Instance;
		Run("click HeartManager; wait 1");
		StaminaPopup popup = Find<StaminaPopup>();
		// with full hearts the timer reads FULL! and there is nothing to buy.
		Assert.Equal("FULL!", popup.timerLabel.text);
		Assert.False(popup.buyButtonObject.activeSelf);
		Run("call StaminaPopup energyCancel; wait 1");
		Assert.Null(Find<StaminaPopup>());

		user.useHeart(1);
		Run("click HeartManager; wait 1");
		popup = Find<StaminaPopup>();
		Assert.Equal("4:59", popup.timerLabel.text);
		Assert.Equal(Localization.Get("stamina_more"), popup.titleLabel.text);
		// the store is asked for the refill's price, then the purchase answers unpaid
		Run("call StaminaPopup energyBuy; wait 0.2");
		Assert.Equal("$0.99", popup.priceLabel.text);
		// without answerPaidForTest set, the second tap's purchase answers unpaid, so the label
		// returns and the hearts stay at 4.
		Run("call StaminaPopup energyBuy; wait 0.2");
		Assert.Equal(Localization.Get("stamina_buy"), popup.priceLabel.text);
		Assert.Equal(4, user.currentHeart);
		Run("call StaminaPopup energyCancel; wait 1");
		Assert.Null(Find<StaminaPopup>());
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}
}
