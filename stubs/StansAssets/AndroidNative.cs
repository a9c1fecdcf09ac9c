// Stands in for Stan's Assets AndroidNative dialogs, local notifications, cloud messaging and Google Play scores: dialogs and notifications are recorded, dialogs never answered, notification ids and what is scheduled kept in PlayerPrefs; no push service; not signed in.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidDialogResult { YES, NO }

public class AndroidDialog
{
	public static readonly List<string> shown = new List<string>();
	public event Action<AndroidDialogResult> OnComplete;

	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		shown.Add(title + ": " + message + " [" + yes + "] [" + no + "]");
		return new AndroidDialog();
	}
}

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
	public static readonly List<string> calls = new List<string>();
	// as on the device, the last id given and what is scheduled outlive the program (in PlayerPrefs)
	private const string LAST_ID_KEY = "AndroidNotificationManager.lastId", SCHEDULED_KEY = "AndroidNotificationManager.scheduled.";

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		int lastId = PlayerPrefs.GetInt(LAST_ID_KEY) + 1;
		PlayerPrefs.SetInt(LAST_ID_KEY, lastId);
		PlayerPrefs.SetInt(SCHEDULED_KEY + lastId, 1);
		calls.Add("ScheduleLocalNotification(" + lastId + ", " + title + ", " + message + ", " + seconds + ")");
		return lastId;
	}

	public void CancelLocalNotification(int id, bool clearFromPrefs)
	{
		calls.Add("CancelLocalNotification(" + id + ")");
		if (clearFromPrefs) PlayerPrefs.SetInt(SCHEDULED_KEY + id, 0);
	}

	public void CancelAllLocalNotifications()
	{
		calls.Add("CancelAllLocalNotifications()");
		for (int id = 1; id <= PlayerPrefs.GetInt(LAST_ID_KEY); id++)
			if (PlayerPrefs.GetInt(SCHEDULED_KEY + id) == 1) CancelLocalNotification(id, true);
	}
}

// no push service here: registering fails
public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
	public string registrationId = string.Empty;

	public void InitPushNotifications()
	{
	}

	public void RgisterDevice()
	{
		dispatch("cloud_message_service_registration_failed", null);
	}
}

public enum GPBoardTimeSpan { TODAY, WEEK, ALL_TIME }
public enum GPCollectionType { GLOBAL, FRIENDS }

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	// not signed in: no scores are loaded
	public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
	}
}
