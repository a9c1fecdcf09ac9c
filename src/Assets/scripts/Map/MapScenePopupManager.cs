/*
 * Resumes the draggable map plate when certain popups close in the map scene. After the base popup
 * handling runs, the closed popup's exact runtime type picks one branch. Three start or rank
 * popups resume the plate only while gameStarted is false, and three other popups resume it with
 * no such check. The ticket unlocked popup instead tells the plate that a ticket was unlocked, and
 * any other popup type does nothing further.
 */
using UnityEngine;

public class MapScenePopupManager : PopupManager
{
	/// <summary>
	/// Searches the scene on every access rather than caching, and yields null when no
	/// MapScenePopupManager exists.
	/// </summary>
	public static new MapScenePopupManager sharedManager{
		get{ return FindObjectOfType(typeof(MapScenePopupManager)) as MapScenePopupManager; }
	}
    
    protected override void popupDestroyed(PopupBase _popup)
    {
        base.popupDestroyed(_popup);

        // GetType() equality matches the exact class only, so a subclass of a listed popup falls
        // through every branch.
        if (_popup.GetType() == typeof(GameStartPopup) && !gameStarted)
        {
            MapPlateDraggable plate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
            if (plate != null)
            {
                plate.gameResume();
            }
        }
        else if (_popup.GetType() == typeof(WickedStageGameStartPopup) && !gameStarted)
        {
            MapPlateDraggable plate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
            if (plate != null)
            {
                plate.gameResume();
            }
        }
        else if (_popup.GetType() == typeof(StageRankPopup) && !gameStarted)
        {
            MapPlateDraggable plate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
            if (plate != null)
            {
                plate.gameResume();
            }
        }
        else if (_popup.GetType() == typeof(LevelUpPopup))
        {
            MapPlateDraggable plate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
            if (plate != null)
            {
                plate.gameResume();
            }
        }
        else if (_popup.GetType() == typeof(TicketBuyPopup))
        {
            MapPlateDraggable plate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
            if (plate != null)
            {
                plate.gameResume();
            }
        }
        else if (_popup.GetType() == typeof(DailyBonusPopup))
        {
            MapPlateDraggable plate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
            if (plate != null)
            {
                plate.gameResume();
            }
        }
        else if (_popup.GetType() == typeof(TicketUnlockedPopup))
        {
            MapPlateDraggable plate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
            if (plate != null)
            {
                plate.ticketUnlocked();
            }
        }
        
    }
}
