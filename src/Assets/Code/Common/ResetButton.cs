/*
 * On click, resets either map progress or heart data, as chosen by the resetType field set on the
 * component.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour 
{
	public EResetType resetType;

	void OnClick()
	{
		// A resetType matching neither case does nothing.
		switch(resetType)
		{
		// Clears map, level, log, score, ticket and event-popup state, then resets the map's
		// buttons, tickets and fog if a map object is found.
		case EResetType.MapString:
			GameDataManager.Instance.resetSavedMap();
			UserDataManager.Instance.resetLevelExp();
			DataLogManager.sharedManager.reset();
			UserDataManager.Instance.resetScore();
			ProcessSaveManager.sharedManager.resetTicketUnlocked();
			UserDataManager.Instance.resetConfirmEventPopupCache();

			MapPlateDraggable mpd = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
			if(mpd != null)
			{
				mpd.resetButtons();
				mpd.resetTicketButtons();
				mpd.resetFogPosition();
			}
			break;
		case EResetType.HeartString:
			UserDataManager.Instance.resetHeartData();
			break;
		}
	}
}
