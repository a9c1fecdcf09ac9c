/*
 * Plays the popup sound on opening. OK tells the first MapPlateDraggable found, if any, that the
 * event popup closed, then moves out.
 */
using UnityEngine;

public class LastTicketPopup : PopupNormalBig {
	protected override void initPopup() {
		base.initPopup();
		
		MapSceneSound.Play.playSound(EMapSceneSound.PopupAppear);
	}
	
	void okButtonClicked() {
		MapPlateDraggable completePlate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
		
		if (completePlate != null) {
			completePlate.notiEventPopupClosed();
		}
		
		moveOut(true);
	}
}
