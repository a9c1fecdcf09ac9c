using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
}
