// Shared test set-up: saves go to a fresh temporary folder, tests run one at a time, one game server stand-in.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestEnv
{
	[ModuleInitializer]
	internal static void Init()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
	}

	// starts the server stand-in once and points NetworkHandler at it
	public static void Server()
	{
		if (GameServer.BaseUrl == null) NetworkHandler.SERVER_IP = GameServer.Start() + "wicked/api/";
	}
}
