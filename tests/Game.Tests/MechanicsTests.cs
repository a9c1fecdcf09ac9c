using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameStart;

[Collection("game")]
public class MechanicsTests
{
	// a stage started, the opening played
	static void Play(int stage, params EItemType[] stocked)
	{
		StartStage(stage, stocked);
		Run("wait 6");
		Assert.Equal(stage - 1, GameManager.mapData.getIndex());
		// the stage's tutorial dialogue (it names the mechanic) is closed with its OK button
		if (Find<TutorialDialogueLayer>() != null) Run("call TutorialDialogueLayer okButtonClicked", "wait 1");
	}

	static int Count(params ETileType[] types) { return Board.getAllTile().Count(t => types.Contains(t.getTileType())); }

	static string Label(EGameSuccessType type)
	{
		return UnityEngine.Object.FindObjectsOfType<GameSceneTargetObject>().First(t => t.successTargetType == type).targetLabel.text;
	}

	static void Touch(Tile from, Tile to, float below)
	{
		Swipe(from, to, below);
		Run("wait 0.5");
		for (int i = 0; i < 150 && Gm.gameStatus != EGameStatus.Stopped && !Gm.isGameOver; i++)
		{
			if (GameScenePopupManager.sharedManager.tipPopupLoaded) Run("wait 2", "click okButton"); // a new bomb's tip, closed with OK
			Engine.Step();
		}
	}

	// the swap the hint would show
	static void Move()
	{
		var hint = Board.tilesCanBeMatched(false);
		Touch(hint[0], hint[1], 0f);
	}

	static void Shoot(Tile bomb, Tile target) { Touch(bomb, target, Find<Crosshair>().upperHeight); }

	static void MoveUntil(Func<bool> done, int moves)
	{
		for (int i = 0; i < moves && !done(); i++) Move();
		Assert.True(done());
	}

	// a swap of neighbours after which the tile at a wanted cell is in a line of three
	static Tile[] SwapMatching(Func<Tile, bool> wanted)
	{
		foreach (Tile a in Board.getAllTile())
			foreach (Tile b in new[] { Board.getTile(a.row + 1, a.col), Board.getTile(a.row, a.col + 1) })
			{
				if (b == null || !a.IsTileCanBeMatched || !b.IsTileCanBeMatched) continue;
				Func<int, int, Tile> at = (r, c) => r == a.row && c == a.col ? b : r == b.row && c == b.col ? a : Board.getTile(r, c);
				foreach (Tile w in Board.getAllTile().Where(wanted))
				{
					Tile x = at(w.row, w.col);
					Func<int, int, int> line = (dr, dc) => { int n = 1; for (Tile y; (y = at(w.row + dr * n, w.col + dc * n)) != null && y.IsTileCanBeMatched && y.getTileColor() == x.getTileColor(); n++) { } return n - 1; };
					if (x.IsTileCanBeMatched && (line(1, 0) + line(-1, 0) >= 2 || line(0, 1) + line(0, -1) >= 2)) return new[] { a, b };
				}
			}
		return null;
	}

	[Fact]
	public void MatchesBreakWireRockCrystalShadowsShotsFreeDwarfsChestsOpen()
	{
		Play(3);
		Assert.Equal(7, Count(ETileType.Wire));
		MoveUntil(() => Count(ETileType.Wire) < 7, 4);

		Play(4);
		Assert.Equal(5, Count(ETileType.Rock));
		MoveUntil(() => Count(ETileType.Rock) < 5, 3);

		Play(6);
		Assert.Equal(6, Count(ETileType.Crystal));
		MoveUntil(() => Count(ETileType.Crystal) < 6, 3);

		Play(5);
		Assert.Equal("5", Label(EGameSuccessType.KillEveryMonster));
		MoveUntil(() => Label(EGameSuccessType.KillEveryMonster) != "5", 6);

		// ice dwarfs are freed by bomb shots only (the stocked pre-game bombs); the cells under them and a freed dwarf's refill
		Play(7, EItemType.BGame_M4, EItemType.BGame_M5, EItemType.BGame_M6);
		Assert.Equal("3", Label(EGameSuccessType.ShootDwarf));
		Assert.Equal(3, Count(ETileType.DWARF));
		int full = Board.getAllTile().Count;
		Tile bomb = Board.getAllTile().First(t => t.isTileBombCanShoot(true));
		Tile dwarf = Board.getAllTile().First(t => t.getTileType() == ETileType.DWARF && Math.Abs(t.row - bomb.row) + Math.Abs(t.col - bomb.col) <= 3);
		Shoot(bomb, dwarf);
		Assert.Equal("2", Label(EGameSuccessType.ShootDwarf));
		Assert.Equal(2, Count(ETileType.DWARF));
		for (int i = 0; i < 4; i++) Move();
		Assert.Equal(full, Board.getAllTile().Count);
		// a dwarf tile turned to another type, or reset for reuse, shows a plain block
		Tile[] dwarfs = Board.getAllTile().Where(t => t.getTileType() == ETileType.DWARF).ToArray();
		dwarfs[0].SetTileType(ETileType.Bomb_M4);
		dwarfs[1].resetTile();
		Assert.Equal(new[] { "boss_me_bomb_4_0", "block_" + (int)dwarfs[1].getTileColor() }, dwarfs.Select(t => t.tSpriteComp.sprite.spriteName));

		// the swamp in its corners can't be aimed at: the shot is refused, the bomb stays
		Play(7, EItemType.BGame_M4, EItemType.BGame_M5, EItemType.BGame_M6);
		Shoot(Board.getTile(3, 4), Board.getTile(3, 2));
		bomb = Board.getTile(3, 1);
		Shoot(bomb, Board.getTile(1, 0));
		Assert.Equal(ETileType.Bomb_M4, Board.getTile(3, 1).getTileType());
		Assert.Same(bomb, Board.getTile(3, 1));
		// a bomb on the swamp is swallowed at the turn's end: the tile turns back to normal
		Tile sunk = Board.getAllTile().First(t => t.getTileType() == ETileType.Normal && SwampManager.Instance.isSwampExist(t.row, t.col));
		sunk.SetTileType(ETileType.Bomb_M4);
		Move();
		Assert.Equal(ETileType.Normal, sunk.getTileType());

		// a chest stays and turns another tile into a reward from its table (here: explosives); the cells under it refill
		Play(9);
		full = Board.getAllTile().Count;
		MoveUntil(() => Count(ETileType.Explosive_Hor, ETileType.Explosive_Ver, ETileType.Explosive_Chess) > 0, 4);
		Assert.Equal(5, Count(ETileType.Treasure));
		Assert.Equal(full, Board.getAllTile().Count);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void AtTurnEndVirusSpreadsAndTimeBombsCountDownToGameOver()
	{
		Play(8);
		Assert.Equal(5, Count(ETileType.Virus, ETileType.WeakVirus));
		MoveUntil(() => Count(ETileType.Virus, ETileType.WeakVirus) > 5, 5);
		// a virus's one-shot frames (as TileObsSprite sets them) start at frame 0, and again when started once more
		string obs = "obs_" + (int)ETileType.Virus;
		UISprite virus = NGUITools.AddSprite(Board.gameObject, null, obs);
		StopMotionSprite frames = virus.gameObject.AddComponent<StopMotionSprite>();
		frames.frameCount = 4;
		frames.frameTime = 0.07f;
		frames.nameFormat = obs;
		for (int i = 0; i < 2; i++)
		{
			frames.startAnimation();
			Run("wait 0.1");
			Assert.Equal(obs + "_0", virus.spriteName);
			Run("wait 0.5");
			Assert.Equal(obs + "_3", virus.spriteName);
		}

		// new time bombs start at the table's countdown, one less each move; at 0 the game is lost
		Play(11);
		MoveUntil(() => Count(ETileType.TimeBomb) > 0, 4);
		Tile bomb = Board.getAllTile().First(t => t.TimeBombID > 0);
		Assert.Equal(11, bomb.TimeBombCountdown); // 12 in the table, less the move that brought it
		MoveUntil(() => Gm.isGameOver, 20);
		Assert.Equal(EGameFailType.TimeBombCountdownEnded, Gm.getGameFailType());
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void GravityTurnsAfterMovesPortalsPassTilesAndBasketsCollectMarbles()
	{
		Play(12);
		GravityManager gravity = Find<GravityManager>();
		System.Reflection.FieldInfo dir = typeof(GravityManager).GetField("mCurrentDirection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		object start = dir.GetValue(gravity);
		MoveUntil(() => !dir.GetValue(gravity).Equals(start), 6);

		// stage 2-3: gravity turns after three bomb shots
		Play(17, EItemType.BGame_M4, EItemType.BGame_M5, EItemType.BGame_M6);
		gravity = Find<GravityManager>();
		start = dir.GetValue(gravity);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(start, dir.GetValue(gravity));
			Tile bomb = Board.getAllTile().First(t => t.isTileBombCanShoot(true));
			Shoot(bomb, Board.getAllTile().First(t => t != bomb && Math.Abs(t.row - bomb.row) + Math.Abs(t.col - bomb.col) == 2));
		}
		Assert.NotEqual(start, dir.GetValue(gravity));

		// stage 2-2: two gravity blocks count the moves down; when one pops, gravity turns its way
		Play(16);
		gravity = Find<GravityManager>();
		Tile[] blocks = Board.getAllTile().Where(t => t.gravityDirection != EGravityDirection.Invalid).ToArray();
		Assert.Equal(2, blocks.Length);
		Assert.Equal("4", blocks[0].GetComponentInChildren<UILabel>().text);
		EGravityDirection turn = blocks[0].gravityDirection;
		MoveUntil(() => dir.GetValue(gravity).Equals(turn), 5);
		// new blocks come with the refill
		Assert.Equal(new[] { "4", "4" }, Board.getAllTile().Where(t => t.gravityDirection != EGravityDirection.Invalid).Select(t => t.GetComponentInChildren<UILabel>().text));

		// stage 2-1: a wall across the board, tiles reach the lower half through the portals
		Play(15);
		Assert.Equal(72, Board.getAllTile().Count);
		Assert.False(Utility.IsTileExist(0, 4)); // a cell of the wall
		Assert.True(Utility.IsTileExist(0, 3));
		Tile[] upper = Board.getAllTile().Where(t => t.col > 4).ToArray();
		MoveUntil(() => upper.Any(t => t.col < 4), 6);
		Assert.Equal(72, Board.getAllTile().Count);

		// marbles fall as the tiles under them are matched away, into the baskets of the bottom line: the goal's one marble wins
		Play(10);
		for (int i = 0; i < 14 && !Gm.isGameOver; i++)
		{
			Tile[] marbles = Board.getAllTile().Where(t => t.getTileType() == ETileType.BLOCK && GameManager.mapData.allBasketPosition.Any(p => p.row == t.row)).ToArray();
			Tile[] swap = SwapMatching(t => marbles.Any(m => m.row == t.row && m.col > t.col));
			if (swap != null) Touch(swap[0], swap[1], 0f); else Move();
		}
		Assert.True(Gm.getIsSucceeded(EGameSuccessType.GatherMarble));
		// the basket that took it bounced back to its own size
		Assert.All(UnityEngine.Object.FindObjectsOfType<UISprite>().Where(s => s.spriteName == "basket"), s => Assert.Equal(Vector3.one, s.transform.localScale));
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void MirrorsBreakAndMoveAndTheBossDecaysBlocks()
	{
		Play(13);
		Assert.Equal("6", Label(EGameSuccessType.BreakMirror));
		Assert.Equal(2, Count(ETileType.Mirror_Target));
		int full = Board.getAllTile().Count;
		MoveUntil(() => Label(EGameSuccessType.BreakMirror) != "6", 4);
		Assert.Equal(2, Count(ETileType.Mirror_Target));
		Assert.Equal(full, Board.getAllTile().Count); // the cells under the mirrors refill

		// the boss's arm decays blocks at the start and after moves; play goes on
		Play(14);
		Assert.Equal(EGameStatus.Stopped, Gm.gameStatus);
		Tile[] decayed = Board.getAllTile().Where(t => t.decayed).ToArray();
		Assert.NotEmpty(decayed);
		MoveUntil(() => !Board.getAllTile().Where(t => t.decayed).SequenceEqual(decayed), 3);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}
}
