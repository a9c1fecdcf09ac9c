// Stands in for Amazon GameCircle (AGSClient and the AGS*Client services): the player is not signed in, so the service never gets ready.
using System;

public static class AGSClient
{
	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	public static void Init(bool usesLeaderboards, bool usesAchievements, bool usesWhispersync)
	{
		if (ServiceNotReadyEvent != null) ServiceNotReadyEvent("not signed in");
	}

	public static bool IsServiceReady()
	{
		// Always false in this stub, unlike GameCircle, which answers true once the service is
		// ready.
		return false;
	}
}

public static class AGSPlayerClient
{
	public static void Initialize() { }
}

public static class AGSWhispersyncClient
{
	public static void Initialize() { }
}

public static class AGSLeaderboardsClient
{
	public static event Action<string> SubmitScoreSucceededEvent;
	public static event Action<string, string> SubmitScoreFailedEvent;

	public static void Initialize() { }

	public static void ShowLeaderboardsOverlay() { }

	public static void SubmitScore(string leaderboardId, long score)
	{
		if (SubmitScoreFailedEvent != null) SubmitScoreFailedEvent(leaderboardId, "not signed in");
	}
}

public static class AGSAchievementsClient
{
	public static void Initialize() { }

	public static void ShowAchievementsOverlay() { }

	public static void UpdateAchievementProgress(string achievementId, float progress) { }
}
