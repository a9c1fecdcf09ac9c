/*
 * Submits the player's star total to a leaderboard on Google Play or Amazon, chosen by platform
 * flags. The static entry point finds a live LeaderboardManager in the scene and does nothing if
 * there is none. Amazon result events are subscribed in Awake and removed in OnDestroy, both only
 * when the Amazon service reports ready.
 */
using UnityEngine;
using System;

public class LeaderboardManager : MonoBehaviour {
	public static string leaderboard_id = "leaderboard_rank_totalstar";
	
	private string id;
	
	void Awake() {
		id = leaderboard_id;

		if (AGSClient.IsServiceReady()) {
			AGSLeaderboardsClient.SubmitScoreSucceededEvent += submitScoreSucceeded;
			AGSLeaderboardsClient.SubmitScoreFailedEvent += submitScoreFailed;
		}
	}	
	
	static Action<bool> vq;
	
	public static void SubmitStarCount(int _starCount) {
		LeaderboardManager lm = FindObjectOfType(typeof(LeaderboardManager)) as LeaderboardManager;
		
		if (lm != null) {
			lm._submitStarCount(_starCount);
		}
	}
	
	public void _submitStarCount(int _starCount) {
		Debug.Log("Submit Start Count : " + _starCount);
		
		// Exceptions from either platform call are logged as warnings, not passed to the caller.
		try {
			if (Utility.ANDROID_GOOGLE_PLAY) {
				// Google Play needs its own ID looked up from the name, and an empty lookup skips
				// the report.
				string leaderboardId = GooglePlayGameUtil.LeaderBoardIdFromName(id);
				
				if (!string.IsNullOrEmpty(leaderboardId)) {
					// Post high score
					Social.ReportScore(_starCount, leaderboardId, delegate(bool success) {
					});
				}	
			}
			else if (Utility.ANDROID_AMAZON) {
				AGSLeaderboardsClient.SubmitScore (id, (long)_starCount);	
			}
			
		} 
		catch (Exception e) {
			CGLog.Warning("LEADERBOARD FAILED: " + e);
		}
	}
	
	void submitScoreSucceeded (string leaderboardId) {
		CGLog.Normal(leaderboardId + " SUBMIT SUCCEEDED!!!!!");
	}
	
	void submitScoreFailed (string leaderboardId, string error) {
		CGLog.Warning(leaderboardId + " SUBMIT FAILED: " + error);
	}	
	
	void gameCenterOnScoreSubmited(ISN_Result result) {
		
		if(result.IsSucceeded) {
			Debug.Log("Game Score SUBMIT SUCCEEDED!!!!!" );
		}
		else {
			Debug.Log("Game Score SUBMIT FAILED");
		}
		
	}
	
	void OnDestroy() {
		if (AGSClient.IsServiceReady()) {
			AGSLeaderboardsClient.SubmitScoreSucceededEvent -= submitScoreSucceeded;
			AGSLeaderboardsClient.SubmitScoreFailedEvent -= submitScoreFailed;
		}
	}
}
