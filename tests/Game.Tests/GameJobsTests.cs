using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class GameJobsTests
{
	static TileManager Board { get { return Object.FindObjectOfType<TileManager>(); } }
	static GameManager Gm { get { return GameManager.Instance; } }

	static void Run(string commands) { Program.Run(new StringReader(commands), TextWriter.Null); }

	// from the map, the start popup of a stage (its button's message), started with these pre-game items stocked
	static void Play(int stage, params EItemType[] stocked)
	{
		GameStart.Fresh();
		Run("wait 6\ncall IntroSceneManager startGame\nwait 2\ncall MapSceneManager mapSceneSelected " + stage + "\nwait 1");
		foreach (EItemType t in stocked) Gm.setItemTypeNStatus(t, EItemStatus.Stocked);
		Run("call GameStartPopup startGame\nwait 5");
		Settle();
	}

	// frames until the board waits for the player (or the game ended)
	static void Settle()
	{
		for (int i = 0; i < 600 && Gm.gameStatus != EGameStatus.Stopped && Gm.endingStatus == EGameEndingStatus.NotEnded; i++) Engine.Step();
	}

	// the screen point of a tile's centre, as `show` prints it
	static string At(Tile t)
	{
		Vector2 p = t.transform.localPosition, w = Utility.WindowSize;
		return Mathf.Round((p.x / w.x + 0.5f) * Screen.width) + " " + Mathf.Round((p.y / w.y + 0.5f) * Screen.height);
	}

	static void Swap(Tile a, Tile b)
	{
		Run("press TileManager " + At(a) + "\ndrag TileManager " + At(b) + "\nrelease TileManager " + At(b));
		Settle();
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
	public void J17_OpeningShowsTheGoalAndMovesAndBuildsTheStageBoardWithThePreGameBomb()
	{
		Play(2, EItemType.BGame_M4);
		GameStartBar bar = Object.FindObjectOfType<GameEndingManager>().startBar;
		Assert.Equal("Reach 1000 points", bar.goalLabel.text);
		Assert.Equal("mode_bar_score", bar.targetSprite.spriteName);
		Assert.Equal("Score 0 / 1000", GameObject.Find("target_OverScore").GetComponentInChildren<UILabel>().text);
		Assert.Equal("22", Object.FindObjectOfType<GameSceneUIManager>().limitLabel.text);
		Assert.Equal(EGameStatus.Stopped, Gm.gameStatus);

		// stage 2: 9x9, the four corners are no cell, the rest hold a tile
		Assert.Null(T(0, 0));
		Assert.Null(T(8, 8));
		Assert.Equal(77, Board.getAllTile().Count);
		Assert.NotNull(T(1, 0));
		Assert.Null(T(9, 0));
		Assert.Null(T(-1, 4));
		// the stocked line bomb is used and lies on the board, with its tip queued once
		Assert.Equal(new[] { EItemType.BGame_M4 }, Gm.getItemsByStatus(EItemStatus.Used));
		Assert.Single(Board.getAllTile(), t => t.getTileType() == ETileType.Bomb_M4);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}
}
