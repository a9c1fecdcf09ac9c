/*
 * Two tests drive game startup through the engine: each resets with Fresh and advances simulated
 * time with Engine.Run, then checks loaded tables, the save file, the version reply, the intro
 * fade and music, or that starting the game fades out and opens the map scene.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static GameStart;

/// <summary>
/// xUnit runs tests in one collection one after another, so they don't share engine state at the
/// same time.
/// </summary>
[Collection("game")]
public class StartTests
{
	[Fact]
	public void StartLoadsTablesCreatesSaveChecksVersionAndFadesIn()
	{
		StringWriter log = new StringWriter();
		TextWriter err = Console.Error;
		// Verbose output is captured here so the version reply can be asserted; finally restores
		// stderr even on failure.
		Console.SetError(log);
		Engine.Verbose = true;
		try
		{
			Fresh();
			Engine.Run(6f);
		}
		finally { Engine.Verbose = false; Console.SetError(err); }

		Assert.Equal(21, GameDataManager.Instance.allDataSrcList.Count);
		Assert.True(GameDataManager.Instance.isDataLoaded);
		Assert.NotEmpty(GameDataManager.Instance.getAllMapData());
		Assert.True(File.Exists(SaveFile("ehssoatpsksmvkdlfdlfma")));
		Assert.Contains("networkHandlerOnVersion : {\"code\":\"200\",\"value\":\"OK\",\"data\":{\"version\":\"" + GameDataManager.GAME_VERSION + "\"", log.ToString());
		IntroSceneTransformManager intro = Find<IntroSceneTransformManager>();
		Assert.Equal(0f, intro.darkness.alpha);
		Assert.True(intro.effectAllowed);
		MapSceneSound sound = Find<MapSceneSound>();
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip == sound.defaultBGM && a.isPlaying);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StartButtonFadesOutAndLoadsMap()
	{
		Fresh();
		Engine.Run(6f);
		Run("call IntroSceneManager startGame");
		Assert.Equal("intro", Application.loadedLevelName);
		Assert.True(Find<IntroSceneTransformManager>().darkness.alpha > 0f);
		// Right after startGame the level is still intro with the fade under way; one more second
		// reaches the map.
		Run("wait 1");
		Assert.Equal("map", Application.loadedLevelName);
		Assert.False(ProcessSaveManager.sharedManager.isGameJustStarted);
		Assert.NotNull(Find<MapSceneManager>());
		Assert.Empty(Engine.Errors);
	}
}
