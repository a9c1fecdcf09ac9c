/*
 * A popup manager whose accessor searches the scene on every call; its destroy handling just
 * defers to the base.
 */
using UnityEngine;

public class IntroScenePopupManager : PopupManager {
	public static new IntroScenePopupManager sharedManager { get { return FindObjectOfType(typeof(IntroScenePopupManager)) as IntroScenePopupManager; } }
	
	protected override void popupDestroyed(PopupBase _popup)
	{
		base.popupDestroyed(_popup);
	}
}
