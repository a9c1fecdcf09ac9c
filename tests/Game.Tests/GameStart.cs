using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection { }

// starts the program as a new process would: an empty save folder, the game's plain singletons and static events dropped
public static class GameStart
{
	static readonly string sDir = Directory.CreateTempSubdirectory("game-tests").FullName;

	public static void Fresh()
	{
		foreach (string f in Directory.GetFiles(sDir)) File.Delete(f);
		Restart();
	}

	// quits and starts again on the same save folder
	public static void Restart()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", sDir);
		foreach (Type t in typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType == t || typeof(Delegate).IsAssignableFrom(f.FieldType))) f.SetValue(null, null);
		Program.Setup();
	}

	public static string SaveFile(string name) { return Path.Combine(sDir, name); }

	// typed commands as the program reads them, one a line or separated by ';'
	public static void Run(params string[] lines) { Program.Run(new StringReader(string.Join("\n", lines).Replace(";", "\n")), TextWriter.Null); }

	public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	public static TileManager Board { get { return Find<TileManager>(); } }
	public static GameManager Gm { get { return GameManager.Instance; } }

	// a new save on the map; `before` changes the save first (progress, scores)
	public static void Map(Action before = null)
	{
		Fresh();
		Run("wait 6");
		if (before != null) before();
		Run("call IntroSceneManager startGame", "wait 3");
	}

	// a new save: from the map, the start popup of a stage (its button's message), started with these pre-game items stocked
	public static void StartStage(int stage, params EItemType[] stocked)
	{
		Fresh();
		Run("wait 6", "call IntroSceneManager startGame", "wait 2", "call MapSceneManager mapSceneSelected " + stage, "wait 1");
		foreach (EItemType t in stocked) Gm.setItemTypeNStatus(t, EItemStatus.Stocked);
		Run("call GameStartPopup startGame");
	}

	// the screen point of a tile's centre, as `show` prints it, or the point under it where the finger puts the crosshair on it
	public static string At(Tile t, float below = 0f)
	{
		Vector2 p = t.transform.localPosition, w = Utility.WindowSize;
		return Mathf.Round((p.x / w.x + 0.5f) * Screen.width) + " " + Mathf.Round(((p.y - below) / w.y + 0.5f) * Screen.height);
	}

	// a finger pressed on one tile, dragged to the other and let go
	public static void Swipe(Tile from, Tile to, float below = 0f)
	{
		Run("press TileManager " + At(from), "drag TileManager " + At(to, below), "release TileManager " + At(to, below));
	}
}
