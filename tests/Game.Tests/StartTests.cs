using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("game")]
public class StartTests
{
	[Fact]
	public void J1_StartLoadsTablesCreatesSaveChecksVersionAndFadesIn()
	{
		StringWriter log = new StringWriter();
		TextWriter err = Console.Error;
		Console.SetError(log);
		Engine.Verbose = true;
		try
		{
			GameStart.Fresh();
			Engine.Run(6f);
		}
		finally { Engine.Verbose = false; Console.SetError(err); }

		Assert.Equal(21, GameDataManager.Instance.allDataSrcList.Count);
		Assert.True(GameDataManager.Instance.isDataLoaded);
		Assert.NotEmpty(GameDataManager.Instance.getAllMapData());
		Assert.True(File.Exists(GameStart.SaveFile("ehssoatpsksmvkdlfdlfma")));
		Assert.Contains("networkHandlerOnVersion : {\"code\":\"200\",\"value\":\"OK\",\"data\":{\"version\":\"" + GameDataManager.GAME_VERSION + "\"", log.ToString());
		IntroSceneTransformManager intro = UnityEngine.Object.FindObjectOfType<IntroSceneTransformManager>();
		Assert.Equal(0f, intro.darkness.alpha);
		Assert.True(intro.effectAllowed);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void J2_StartButtonFadesOutAndLoadsMap()
	{
		GameStart.Fresh();
		Engine.Run(6f);
		Program.Run(new StringReader("call IntroSceneManager startGame"), TextWriter.Null);
		Assert.Equal("intro", Application.loadedLevelName);
		Assert.True(UnityEngine.Object.FindObjectOfType<IntroSceneTransformManager>().darkness.alpha > 0f);
		Program.Run(new StringReader("wait 1"), TextWriter.Null);
		Assert.Equal("map", Application.loadedLevelName);
		Assert.False(ProcessSaveManager.sharedManager.isGameJustStarted);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<MapSceneManager>());
		Assert.Empty(Engine.Errors);
	}
}
