/*
 * Opens the Amazon leaderboards overlay when its object is clicked.
 */
using UnityEngine;

public class AchievementShowButton : MonoBehaviour
{	
	void OnClick()
	{
		AGSLeaderboardsClient.ShowLeaderboardsOverlay();
	}
}
