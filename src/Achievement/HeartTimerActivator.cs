/*
 * Each frame passes the elapsed frame time to the user data loop. On pause it re-schedules the
 * heart push notification, saves the background time and logs the pause.
 */
using UnityEngine;

public class HeartTimerActivator:MonoBehaviour {
	
	// Update is called once per frame
	void Update ()
	{
		var userDataManager = UserDataManager.Instance;
		userDataManager.updateLoop (Time.deltaTime);
	}

	void OnApplicationPause(bool pauseStatus) {
		CGLog.Normal("OnApplicationPause: " + pauseStatus);

		if(pauseStatus) {
			UserDataManager.Instance.CancelScheduleHeartPushNotification();
			UserDataManager.Instance.scheduleHeartPushNotification();
			UserDataManager.Instance.saveTimeForBackground();
			EventLogManager.sharedManager.onPause();

		} else {
			// Resuming cancels the notification scheduled at pause before the saved background
			// time is reloaded.
			UserDataManager.Instance.CancelScheduleHeartPushNotification();
			UserDataManager.Instance.loadSavedTimeOnForeground();
			EventLogManager.sharedManager.onResume();
		}
	}
	void OnDestroy() {
		FlurryLogManager.sharedManager.onStop();
	}
}
