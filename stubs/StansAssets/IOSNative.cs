// Stands in for Stan's Assets IOSNative Game Center and notifications (GameCenterManager, ISN_* results): the player is not signed in.
using System;
using UnityEngine;

/// <summary>
/// Everything reports not signed in: init and loadScore raise their events at once with a failed
/// result, and the player, leaderboard and score lookups give null.
/// </summary>
public enum IOSDialogResult { YES, NO }
public enum GCBoardTimeSpan { TODAY, WEEK, ALL_TIME }
public enum GCCollectionType { GLOBAL, FRIENDS }

public class ISN_Result
{
	public ISN_Result(bool succeeded)
	{
		IsSucceeded = succeeded;
	}

	public bool IsSucceeded { get; private set; }
}

public class GameCenterPlayerTemplate
{
	public string playerId;
	public string displayName;
	public Texture2D avatar;
}

public class ISN_UserInfoLoadResult : ISN_Result
{
	public ISN_UserInfoLoadResult(GameCenterPlayerTemplate player) : base(player != null)
	{
		playerTemplate = player;
	}

	public GameCenterPlayerTemplate playerTemplate;
}

public class AchievementTemplate
{
	public string id;
}

public class ISN_AcheivmentProgressResult : ISN_Result
{
	public ISN_AcheivmentProgressResult(AchievementTemplate achievement, bool succeeded) : base(succeeded)
	{
		info = achievement;
	}

	public AchievementTemplate info;
}

public class GCScore
{
	public string playerId;
	public long score;

	public long GetLongScore()
	{
		return score;
	}
}

public class GCLeaderBoard
{
	// no scores are loaded while not signed in
	public GCScore GetScore(int rank, GCBoardTimeSpan span, GCCollectionType collection)
	{
		return null;
	}
}

public static class GameCenterManager
{
	public static event Action<ISN_Result> OnAuthFinished;
	public static event Action<ISN_UserInfoLoadResult> OnUserInfoLoaded;
	public static event Action<ISN_Result> OnScoresListLoaded;
	public static event Action<ISN_AcheivmentProgressResult> OnAchievementsProgress;

	public static bool IsInited { get; private set; }
	public static bool IsPlayerAuthed { get { return false; } }
	public static GameCenterPlayerTemplate player { get { return null; } }

	public static void init()
	{
		IsInited = true;
		// Raised before init returns; on a device the Game Center answer comes later.
		if (OnAuthFinished != null) OnAuthFinished(new ISN_Result(false));
	}

	public static void loadScore(string leaderboardId, int from, int to, GCBoardTimeSpan span, GCCollectionType collection)
	{
		if (OnScoresListLoaded != null) OnScoresListLoaded(new ISN_Result(false));
	}

	public static GCLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		return null;
	}
}

public class IOSNotificationDeviceToken
{
	public string tokenString;
}

public class IOSNotificationController : ISN_Singleton<IOSNotificationController>
{
}
