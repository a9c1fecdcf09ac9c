using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameStart;

[Collection("game")]
public class GameTests
{
	// a stage started, the board settled and the stage's tutorial dialogue closed
	static void Play(int stage, params EItemType[] stocked)
	{
		StartStage(stage, stocked);
		Run("wait 2");
		Settle();
		if (Find<TutorialDialogueLayer>() != null) Run("call TutorialDialogueLayer okButtonClicked", "wait 1");
	}

	// frames until the board waits for the player (or the game ended); bomb tips are closed with OK unless asked
	static void Settle(bool keepTips = false)
	{
		for (int i = 0; i < 900 && Gm.gameStatus != EGameStatus.Stopped && Gm.endingStatus == EGameEndingStatus.NotEnded; i++)
		{
			if (GameScenePopupManager.sharedManager.tipPopupLoaded && keepTips) break;
			if (GameScenePopupManager.sharedManager.tipPopupLoaded) Run("wait 2", "click okButton");
			else Engine.Step();
		}
	}

	// swaps two tiles by dragging: the first score the swap added (0 if none)
	static int Swap(Tile a, Tile b, bool keepTips = false)
	{
		int score = Gm.getScore();
		Swipe(a, b);
		for (int i = 0; i < 300 && Gm.getScore() == score && Gm.gameStatus != EGameStatus.Stopped; i++) Engine.Step();
		score = Gm.getScore() - score;
		Settle(keepTips);
		return score;
	}

	static Tile T(int row, int col) { return Board.getTile(row, col); }

	static ETileColor Color(int row, int col, Tile a, Tile b)
	{
		Tile t = T(row, col);
		if (t == a) t = b; else if (t == b) t = a;
		return t == null || t.getTileType() != ETileType.Normal ? ETileColor.Invalid : t.getTileColor();
	}

	// the number of tiles in a line with (row,col) once a and b are swapped
	static int Line(int row, int col, Tile a, Tile b, int dr, int dc)
	{
		ETileColor c = Color(row, col, a, b);
		int n = 1;
		for (int s = 1; Color(row + dr * s, col + dc * s, a, b) == c; s++) n++;
		for (int s = 1; Color(row - dr * s, col - dc * s, a, b) == c; s++) n++;
		return c == ETileColor.Invalid ? 0 : n;
	}

	// neighbouring normal tiles whose swap lines up `size` (or more, when `size` is 3) of a colour, or none lines up (size 0)
	static Tile[] FindSwap(int size)
	{
		int rows = GameManager.mapData.getRow(), cols = GameManager.mapData.getCol();
		for (int c = 0; c < cols; c++)
			for (int r = 0; r < rows; r++)
				foreach (Tile b in new[] { T(r + 1, c), T(r, c + 1) })
				{
					Tile a = T(r, c);
					if (a == null || b == null || a.getTileType() != ETileType.Normal || b.getTileType() != ETileType.Normal) continue;
					int best = new[] { Line(a.row, a.col, b, a, 1, 0), Line(a.row, a.col, b, a, 0, 1), Line(b.row, b.col, a, b, 1, 0), Line(b.row, b.col, a, b, 0, 1) }.Where(x => x >= 3).DefaultIfEmpty(0).Max();
					if (best == size || (size == 3 && best > 3)) return new[] { a, b };
				}
		return null;
	}

	[Fact]
	public void OpeningShowsTheGoalAndMovesAndBuildsTheStageBoardWithThePreGameBomb()
	{
		Play(6, EItemType.BGame_M4);
		GameStartBar bar = Find<GameEndingManager>().startBar;
		Assert.Equal("Complete the mission", bar.goalLabel.text);
		Assert.Equal("25", Find<GameSceneUIManager>().limitLabel.text);
		Assert.Equal(EGameStatus.Stopped, Gm.gameStatus);

		// stage 6: 9x9, six crystals at the table's cells, a tile in every other cell
		Assert.Equal(81, Board.getAllTile().Count);
		Assert.Equal(new[] { "1,2", "1,6", "3,4", "5,4", "7,2", "7,6" }, Board.getAllTile().Where(t => t.getTileType() == ETileType.Crystal).Select(t => t.row + "," + t.col).OrderBy(x => x));
		Assert.Null(T(9, 0));
		Assert.Null(T(-1, 4));
		// the stocked line bomb is used and lies on the board
		Assert.Equal(new[] { EItemType.BGame_M4 }, Gm.getItemsByStatus(EItemStatus.Used));
		Assert.Single(Board.getAllTile(), t => t.getTileType() == ETileType.Bomb_M4);

		// the goal gauge animates down from full, and a new value set while one runs is animated too
		GaugeSpriteFilled gauge = Find<GameSceneTargetManager>().gaugeSpriteFilled;
		gauge.setPercent(1f, false);
		gauge.setPercent(0.2f, true);
		Run("wait 0.1");
		Assert.InRange(gauge.percent, 0.3f, 0.99f);
		Run("wait 1");
		Assert.Equal(0.2f, gauge.percent, 3);
		gauge.setPercent(0.8f, true);
		Run("wait 0.3");
		gauge.setPercent(0.4f, true);
		Engine.Step();
		Assert.InRange(gauge.percent, 0.5f, 0.8f);
		Run("wait 1");
		Assert.Equal(0.4f, gauge.percent, 3);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void SwapMatchesAndScoresFromTheTableFourMakeABombWithItsTipAndNoMatchGoesBack()
	{
		Play(6);
		UILabel moves = Find<GameSceneUIManager>().limitLabel;
		Tile[] pair = FindSwap(0);
		int row = pair[0].row, col = pair[0].col;
		Assert.Equal(0, Swap(pair[0], pair[1]));
		Assert.Same(pair[0], T(row, col));
		Assert.Equal("25", moves.text);
		Assert.Equal(0, Gm.getScore());

		// a match of three: the score table's match3, then what falls in matches on
		pair = FindSwap(3);
		Assert.Equal(60, Swap(pair[0], pair[1]));
		Assert.Equal("24", moves.text);

		// four in a row: a line bomb stays on the board, and its tip pops up until OK
		for (int i = 0; i < 10 && FindSwap(4) == null; i++) { pair = FindSwap(3); Swap(pair[0], pair[1]); }
		string left = (int.Parse(moves.text) - 1).ToString();
		pair = FindSwap(4);
		Assert.Equal(120, Swap(pair[0], pair[1], true));
		Assert.Equal(left, moves.text);
		Assert.Contains(Board.getAllTile(), t => t.getTileType() == ETileType.Bomb_M4);
		List<string> tips = new List<string>();
		while (GameScenePopupManager.sharedManager.tipPopupLoaded)
		{
			Assert.Equal(EGameStatus.Animating, Gm.gameStatus);
			tips.Add(GameScenePopupManager.sharedManager.tipPopup.descSprite.spriteName);
			Run("wait 2\nclick okButton\nwait 0.1");
		}
		Assert.Contains("tutorial_m4", tips);
		Assert.Equal(EGameStatus.Stopped, Gm.gameStatus);

		// four in a row up to the board's last cell: the line bomb is the tile moved in (the draws seeded)
		foreach (Tile t in Board.getAllTile().Where(t => t.IsTileCanBeMatched)) t.SetTileColor((ETileColor)(t.row % 2 * 2 + t.col % 2));
		foreach (Tile t in new[] { T(5, 8), T(6, 8), T(7, 8), T(8, 7) }) t.SetTileColor((ETileColor)4);
		Tile moved = T(8, 7), first = T(0, 0);
		UnityEngine.Random.seed = 1;
		Assert.Equal(120, Swap(T(8, 8), moved));
		Assert.Equal(ETileType.Bomb_M4, moved.getTileType());
		// a tile stepped by itself: a diagonal step slides there, a step of nothing ends at once
		first.readyToMove(1, -1, false, false, 0);
		Run("wait 1");
		Assert.False(first.isMoving);
		first.readyToMove(0, 0, false, false, 0);
		Assert.False(first.isMoving);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	// press a bomb and move the finger so the crosshair (above the finger) lies on the target: the tiles it aims at
	static List<Tile> Aim(Tile bomb, Tile target)
	{
		Run("press TileManager " + At(bomb) + "\ndrag TileManager " + Below(target));
		return Board.getAllTile().Where(t => t.isAimed).ToList();
	}

	// the finger's point that puts the crosshair on a tile
	static string Below(Tile t) { return At(t, Find<Crosshair>().upperHeight); }

	static IEnumerable<Tile> Around(Tile t, int size, bool corners)
	{
		for (int r = t.row - size; r <= t.row + size; r++)
			for (int c = t.col - size; c <= t.col + size; c++)
				if (T(r, c) != null && (corners || Mathf.Abs(r - t.row) + Mathf.Abs(c - t.col) <= size)) yield return T(r, c);
	}

	// a bomb of a type, and a normal neighbour to fire at whose 3x3 holds no other bomb
	static Tile[] BombAndTarget(ETileType type)
	{
		Tile bomb = Board.getAllTile().First(t => t.getTileType() == type);
		Tile target = Around(bomb, 1, false).First(n => n != bomb && Around(n, 1, true).All(x => x == bomb || x.getTileType() == ETileType.Normal));
		return new[] { bomb, target };
	}

	// fires a bomb at a neighbour: the tiles aimed at, the score it added; true if the screen shook
	static bool Fire(ETileType type, out List<Tile> aimed, out List<Tile> expected, out int score)
	{
		Tile[] bt = BombAndTarget(type);
		expected = type == ETileType.Bomb_M5 ? Board.getAllTile().Where(t => t.getTileType() == ETileType.Normal && t.getTileColor() == bt[1].getTileColor()).ToList()
			: Around(bt[1], 1, type == ETileType.Bomb_M6).ToList();
		score = Gm.getScore();
		aimed = Aim(bt[0], bt[1]);
		Run("release TileManager " + Below(bt[1]));
		Transform camera = Find<ImageShaker>().transform;
		bool shaken = false;
		for (int i = 0; i < 30; i++, Engine.Step()) shaken |= camera.localPosition != Vector3.zero;
		Settle();
		score = Gm.getScore() - score;
		return shaken;
	}

	[Fact]
	public void EachBombAimsItsShapeAndFiringRemovesItScoresAndShakesTheScreen()
	{
		Play(6, EItemType.BGame_M4, EItemType.BGame_M5, EItemType.BGame_M6);
		// the crosshair let go on the bomb itself: no shot, no move
		Tile m4 = Board.getAllTile().First(t => t.getTileType() == ETileType.Bomb_M4);
		Assert.Empty(Aim(m4, m4));
		Run("release TileManager " + Below(m4));
		Assert.Equal(EGameStatus.Stopped, Gm.gameStatus);
		Assert.Equal(ETileType.Bomb_M4, m4.getTileType());
		foreach (ETileType type in new[] { ETileType.Bomb_M4, ETileType.Bomb_M6, ETileType.Bomb_M5 })
		{
			Assert.True(Fire(type, out List<Tile> aimed, out List<Tile> expected, out int score));
			Assert.Equal(expected.OrderBy(t => t.name), aimed.OrderBy(t => t.name));
			// at least a bomb_hit (20) for each tile, and the line bomb's m4shoot (100)
			Assert.True(score >= expected.Count * 20 + (type == ETileType.Bomb_M4 ? 100 : 0));
		}
		Assert.Equal("22", Find<GameSceneUIManager>().limitLabel.text);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void GoalReachedFiresTheEndingBombsAndTheResultSavesBestScoreProgressAndCoins()
	{
		Play(18);
		int coins = UserDataManager.Instance.money;
		Tile[] pair = FindSwap(3);
		Swap(pair[0], pair[1]);
		// the last of the stage's four dwarfs freed: the goal is reached with 29 moves left, each an ending bomb
		Gm.addDwarfRemovedCount(4);
		Engine.Step();
		Assert.Equal(EGameEndingStatus.Succeeded_Explosive, Gm.endingStatus);
		Assert.Equal(29, Board.getAllTile().Count(t => t.isTileExplosive));
		for (int i = 0; i < 40 && Find<ResultPopup>() == null; i++) Run("wait 1");
		Assert.Equal(0, Board.getAllTile().Count(t => t.isTileExplosive));

		ResultPopup result = Find<ResultPopup>();
		int score = Gm.getScore();
		Assert.True(score >= GameManager.mapData.getScoreLimit(3));
		Assert.Equal("Stage 18", result.stageLabel.text);
		Assert.Equal(score.ToString(), result.successScoreLabel.text);
		Assert.Equal(3, result.starSprites.Count(x => x.alpha == 1f));
		Assert.True(Find<GameEndingManager>().startBar.successObject.activeSelf);
		Assert.Equal(EGameClearedStatus.ClearedNormal, Gm.clearedStatus);
		Assert.Equal(score, UserDataManager.Instance.maxScore(17));
		Assert.Equal(18, GameDataManager.Instance.maxReachedIndex);
		Assert.True(Gm.rewardMoney > 0);
		// a tenth of the score as exp, no more than the next level needs: up from the first level (100) to none of the second's 400;
		// the star and level achievement counters saved
		Assert.True(score / 10 > 500);
		Assert.Equal(2, UserDataManager.Instance.currentLevel);
		Assert.Equal(0, UserDataManager.Instance.currentExp);
		Assert.Equal(3, AchievementExManager.sharedManager.getValue(AchievementExManager.ACHIV_CATEGORY_STAR));
		Dictionary<EAchievementType, int> counters = Utility.loadDictionary<EAchievementType, int>("a8g3kd92jfh4ag7xq1");
		Assert.Equal(2, counters[EAchievementType.LevelUp]);
		Assert.True(counters[EAchievementType.BlockBust] >= 3);

		Run("call ResultPopup collectButtonTouched\nwait 3");
		Assert.Equal("+" + Gm.rewardMoney, result.moneyLabel.text);
		Assert.Equal(coins + Gm.rewardMoney, UserDataManager.Instance.money);
		Run("call ResultPopup nextButtonTouched\nwait 3");
		Assert.Equal("map", Application.loadedLevelName);
		Assert.Equal("0 / 400", Find<LevelManager>().expLabel.text);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void FailedResultsRetryStartsANewGameAndAWonResultsMapButtonGivesTheUncollectedCoins()
	{
		Play(6);
		int hearts = UserDataManager.Instance.currentHeart;
		Gm.forceGameOver(EGameFailType.OverShuffled);
		Run("wait 7\ncall ResultPopup retryWhenFailButtonTouched\nwait 2");
		Assert.Null(Find<ResultPopup>());
		Assert.Equal("Stage 6", Find<GameStartPopup>().stageLabelLocal.GetComponent<UILabel>().text);
		Assert.NotNull(Find<StageRankPopup>());
		Run("call GameStartPopup startGame\nwait 2");
		Settle();
		Assert.Equal(hearts - 1, UserDataManager.Instance.currentHeart);
		Assert.Equal(EGameEndingStatus.NotEnded, Gm.endingStatus);
		Assert.Equal("25", Find<GameSceneUIManager>().limitLabel.text);

		// won on the last move: the map button without collecting still gives the coins
		int coins = UserDataManager.Instance.money;
		for (int i = 0; i < 24; i++) { Gm.stockMoveCount(); Gm.releaseStockedMoveCount(); }
		foreach (GameMissionChecker c in Gm.allMissionCheckers) while (c.checkMissionAdded()) { }
		Gm.addAllCheckedMission();
		for (int i = 0; i < 20 && Find<ResultPopup>() == null; i++) Run("wait 1");
		Run("wait 1\ncall ResultPopup closeButtonTouched\nwait 3");
		Assert.Equal("map", Application.loadedLevelName);
		Assert.True(Gm.rewardMoney > 0);
		Assert.Equal(coins + Gm.rewardMoney, UserDataManager.Instance.money);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void AGoalReachedWhileANewBombsTipIsOpenEndsAfterItsOK()
	{
		// four lined up: the line bomb's tip holds the board when the last dwarf's count lands (as a goal's flying target does after the turn)
		Play(18);
		for (int i = 0; i < 10 && FindSwap(4) == null; i++) { Tile[] p = FindSwap(3); Swap(p[0], p[1]); }
		Tile[] pair = FindSwap(4);
		Swap(pair[0], pair[1], true);
		Assert.True(GameScenePopupManager.sharedManager.tipPopupLoaded);
		Gm.addDwarfRemovedCount(4);
		Run("wait 1");
		Assert.Equal(EGameEndingStatus.Succeeded_Initial, Gm.endingStatus);
		// the tip's OK goes on to the ending bombs and the result
		while (GameScenePopupManager.sharedManager.tipPopupLoaded) Run("wait 2", "click okButton");
		for (int i = 0; i < 40 && Find<ResultPopup>() == null; i++) Run("wait 1");
		Assert.True(Find<ResultPopup>().successObject.activeSelf);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void TheLastMoveOnTheBoardWithTheMissionUndoneFailsTheStage()
	{
		Play(6);
		Assert.Equal(EGameSuccessType.AchieveMission, GameManager.mapData.firstSuccessType);
		for (int i = 0; i < 24; i++) { Gm.stockMoveCount(); Gm.releaseStockedMoveCount(); }
		UILabel moves = Find<GameSceneUIManager>().limitLabel;
		Assert.Equal("1", moves.text);
		Assert.False(Gm.isGameOver);
		Tile[] pair = FindSwap(3);
		Swap(pair[0], pair[1]);
		Run("wait 1");
		Assert.Equal("0", moves.text);
		Assert.True(Gm.isGameOver);
		Assert.False(Gm.isGameSucceeded);
		Assert.False(Gm.getIsSucceeded(EGameSuccessType.AchieveMission));
		Assert.Equal(EGameEndingStatus.Failed, Gm.endingStatus);
		Assert.NotNull(Find<BuyMoreChancePopup>());
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void EachGoalReachedWinsAtOnce()
	{
		// the goal counters as the board moves them (MechanicsTests): the last shadow, mission tile, marble or mirror ends the game won
		Dictionary<int, System.Action> goals = new Dictionary<int, System.Action> {
			{ 5, () => Gm.setAlienKilled(Gm.getAlienCount()) },
			{ 6, () => { foreach (GameMissionChecker c in Gm.allMissionCheckers) while (c.checkMissionAdded()) { } Gm.addAllCheckedMission(); } },
			{ 10, () => { while (!Gm.getIsSucceeded(EGameSuccessType.GatherMarble)) Gm.addMarbleHaveCount(-1, 1); } },
			{ 13, () => { Gm.storeMirrorCount(Gm.maxMirrorCount); Gm.releaseStoredMirrorCount(); } } };
		foreach (KeyValuePair<int, System.Action> goal in goals)
		{
			Play(goal.Key);
			EGameSuccessType type = GameManager.mapData.firstSuccessType;
			Assert.False(Gm.getIsSucceeded(type));
			goal.Value();
			Assert.True(Gm.isGameOver);
			Assert.True(Gm.isGameSucceeded);
			Assert.Equal(EGameEndingStatus.Succeeded_Explosive, Gm.endingStatus);
		}
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void IdleBoardHintsAPossibleMatchNoMoveLeftShufflesFiveShufflesEndTheGame()
	{
		Play(6);
		GameObject sample = GameSceneEffectManager.Instance.hintEffect.gameObject;
		System.Func<List<Tile>> hinted = () => Engine.Objects().Where(g => g.name == "hintEffect" && g != sample)
			.Select(g => Board.getAllTile().Single(t => t.transform.localPosition == g.transform.localPosition)).ToList();
		// after 2.7 s idle the hint plays for 1 s on the tiles of a possible match, all of one colour; its effects go back
		// to the pool, and 2.7 s after it showed it plays again, the pooled effects replayed
		int frames = 0;
		for (int hint = 0; hint < 2; hint++)
		{
			for (; frames < 120 && hinted().Count == 0; frames++) Engine.Step();
			Assert.InRange(frames, 80, 90);
			Assert.True(hinted().Count >= 2);
			Assert.Single(hinted().Select(t => t.getTileColor()).Distinct());
			for (frames = 0; frames < 120 && hinted().Count > 0; frames++) Engine.Step();
			Assert.InRange(frames, 28, 34);
		}

		// no move left (four colours, each two cells apart): a swap goes back, then the board is shuffled
		System.Action paint = () => { foreach (Tile t in Board.getAllTile().Where(t => t.IsTileCanBeMatched)) t.SetTileColor((ETileColor)(t.row % 2 * 2 + t.col % 2)); };
		paint();
		Assert.Empty(Board.tilesCanBeMatched(true));
		Swap(T(4, 0), T(4, 1));
		Assert.Equal("shuffle_font", Board.shuffleAnimationObject.textSprite.spriteName);
		Assert.NotEmpty(Board.tilesCanBeMatched(true));
		Assert.All(Board.getAllTile(), t => Assert.True(Line(t.row, t.col, null, null, 1, 0) < 3 && Line(t.row, t.col, null, null, 0, 1) < 3));
		Assert.Equal(EGameStatus.Stopped, Gm.gameStatus);

		// a board left without a move after each shuffle: the fifth in a row ends the game, with no continue offer
		paint();
		Swipe(T(4, 0), T(4, 1));
		for (int i = 0; i < 900 && Find<ResultPopup>() == null; i++, Engine.Step()) if (Gm.gameStatus == EGameStatus.Shuffling) paint();
		Assert.Equal(EGameFailType.OverShuffled, Gm.getGameFailType());
		Assert.Null(Find<BuyMoreChancePopup>());
		Assert.True(Find<ResultPopup>().failObject.activeSelf);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}
}
