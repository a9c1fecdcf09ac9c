/*
 * On click, reloads data from the web through the scene's DataLoaderComponent, then clears the
 * achievement cache.
 */
using UnityEngine;

public class RefreshButton : MonoBehaviour 
{
	void OnClick()
	{
		DataLoaderComponent loader = FindObjectOfType(typeof(DataLoaderComponent)) as DataLoaderComponent;
		if(loader != null)
			loader.dataLoadFromWeb();
		else
			CGLog.Error("DataLoaderComponent NOT FOUND");

		AchievementExManager.sharedManager.resetAchievementCache ();
	}
}
