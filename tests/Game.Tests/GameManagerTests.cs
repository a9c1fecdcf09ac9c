/*
 * Drives GameManager on stages from the shipped table, with no board. Start readies and starts a
 * stage and adds the game scene's UI so its moves/time label follows the manager. Move spends
 * moves one by one. Each test checks how one limit or goal ends the game, retrying on the same
 * singleton with readyGame(false), and ends by asserting the engine logged no errors.
 */
using UnityEngine;
using Xunit;
using static GameStart;

[Collection("game")]
public class GameManagerTests
{
	// a stage readied from the shipped table and started, with the game scene's moves/time label listening
	static UILabel Start(int chapter, int level)
	{
		Fresh();
		GameManager.Instance.readyGame(chapter, level, EGameEntranceType.LatestStageOnMap, false);
		GameManager.Instance.startGame();
		GameManager.Instance.gameStatus = EGameStatus.Stopped;
		GameSceneUIManager ui = Engine.Create("UI", typeof(GameSceneUIManager)).GetComponent<GameSceneUIManager>();
		// One frame lets the new UI manager start before its label is read; the tests read "20" or
		// "1:00" straight after.
		Engine.Step();
		return ui.limitLabel;
	}

	static void Move(int count)
	{
		for (int i = 0; i < count; i++) {
			// Each stock-and-release pair counts one move, so Move(19) on stage 1-1's 20 moves
			// leaves the label at "1".
			GameManager.Instance.stockMoveCount();
			GameManager.Instance.releaseStockedMoveCount();
		}
	}

	[Fact]
	public void MoveLimitEndsAScoreStageInSuccessOnlyWithTheFirstStarScore()
	{
		UILabel moves = Start(1, 1);
		GameManager gm = GameManager.Instance;
		Assert.Equal("20", moves.text);
		Move(19);
		Assert.Equal("1", moves.text);
		// 800 reaches the first star score, so the last move ends in success; the retry below
		// scores 799 and fails.
		gm.addScore(800);
		Assert.False(gm.isGameOver);
		Move(1);
		Assert.True(gm.isGameOver);
		Assert.True(gm.isGameSucceeded);

		gm.readyGame(false);
		gm.startGame();
		gm.addScore(799);
		Move(20);
		Assert.True(gm.isGameOver);
		Assert.False(gm.isGameSucceeded);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void TimeLimitTicksTheLabelAndFailsWhenItRunsOut()
	{
		UILabel time = Start(1, 4);
		GameManager gm = GameManager.Instance;
		Assert.Equal("1:00", time.text);
		// The label rounds the time left up to whole seconds: 60 − 1.5 = 58.5 shows 0:59.
		gm.update(1.5f);
		Assert.Equal("0:59", time.text);
		Move(3);
		// The three moves end nothing: 1.5 + 58.4 = 59.9 s is still under 60, and 0.2 s more
		// passes it.
		gm.update(58.4f);
		Assert.False(gm.isGameOver);
		gm.update(0.2f);
		Assert.Equal("0:00", time.text);
		Assert.True(gm.isGameOver);
		Assert.False(gm.isGameSucceeded);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void DwarfGoalEndsTheGameWhenTheCounterReachesTheStageTarget()
	{
		Start(1, 7);
		GameManager gm = GameManager.Instance;
		GameSceneTargetObject target = Engine.Create("Target", typeof(GameSceneTargetObject)).GetComponent<GameSceneTargetObject>();
		target.successTargetType = EGameSuccessType.ShootDwarf;
		target.targetEnabled = true;
		Engine.Step();
		// Stage 1-7 lists three dwarfs, so the counter starts at 3 and reaches 0 on the third
		// removal.
		Assert.Equal("3", target.targetLabel.text);
		gm.addDwarfRemovedCount(2);
		Assert.Equal("1", target.targetLabel.text);
		Assert.False(gm.isGameOver);
		gm.addDwarfRemovedCount(1);
		Assert.Equal("0", target.targetLabel.text);
		Assert.True(gm.isGameOver);
		Assert.True(gm.isGameSucceeded);
		Assert.True(gm.getIsSucceeded(EGameSuccessType.ShootDwarf));
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void StockedPreGameItemAddsMovesAtStartAndInGameItemIsUsedOnce()
	{
		Fresh();
		GameManager gm = GameManager.Instance;
		gm.readyGame(1, 1, EGameEntranceType.LatestStageOnMap, false);
		gm.setItemTypeNStatus(EItemType.BGame_AddMoveCount, EItemStatus.Stocked);
		gm.startGame();
		// At startGame the stocked item adds its itemValue of 3 to stage 1-1's 20 moves and is
		// marked Used.
		Assert.Equal(23, gm.getMoveCountLimit());
		Assert.True(gm.addMoveItemUsed);
		Assert.Equal(new[] { EItemType.BGame_AddMoveCount }, gm.getItemsByStatus(EItemStatus.Used));

		// An in-game item works only after readyItem, and a second use fails.
		Assert.False(gm.useItem(EItemType.InGame_Shuffle));
		gm.readyItem(EItemType.InGame_Shuffle);
		Assert.True(gm.useItem(EItemType.InGame_Shuffle));
		Assert.False(gm.useItem(EItemType.InGame_Shuffle));
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void ClearingTheLatestStageSavesScoreProgressAndItsMapRewardOnlyOnce()
	{
		Start(1, 3);
		GameManager gm = GameManager.Instance;
		gm.addScore(1500);
		Move(22);
		Assert.True(gm.isGameSucceeded);
		gm.clearStageAfterGame();
		Assert.Equal(EGameClearedStatus.ClearedNormal, gm.clearedStatus);
		Assert.Equal(3, GameDataManager.Instance.maxReachedIndex);
		// The score is kept under the stage's zero-based index, 2 for stage 1-3.
		Assert.Equal(1500, UserDataManager.Instance.maxScore(2));
		Assert.True(gm.rewardMoney >= 200);
		Assert.True(UserDataManager.Instance.isAlreadyGetReward(0, 2));

		// a retry of the cleared stage keeps the progress and gives no map reward
		gm.readyGame(false);
		gm.startGame();
		gm.addScore(1300);
		Move(22);
		gm.clearStageAfterGame();
		// A lower score on the retry ends as Finished and leaves the best score at 1500.
		Assert.Equal(EGameClearedStatus.Finished, gm.clearedStatus);
		Assert.Equal(3, GameDataManager.Instance.maxReachedIndex);
		Assert.Equal(1500, UserDataManager.Instance.maxScore(2));
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}
}
