/*
 * On click, clears the saved map, score and ticket unlocks, then resets the map's buttons if a
 * MapPlateDraggable exists.
 */
using UnityEngine;

public class ProcessResetButton : MonoBehaviour 
{
	void OnClick()
	{
		GameDataManager.Instance.resetSavedMap();
		UserDataManager.Instance.resetScore();
		ProcessSaveManager.sharedManager.resetTicketUnlocked();

		MapPlateDraggable mpd = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
		if(mpd != null)
		{
			mpd.resetButtons();
		}
	}
}
