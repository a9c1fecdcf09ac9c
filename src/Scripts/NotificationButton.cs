/*
 * Toggles a notification popup by sliding the parent through ParentObjectMover. After a move-in
 * ends, the popup is created from popupSample; after a move-out ends, it is destroyed.
 */
using UnityEngine;

public class NotificationButton : MonoBehaviour {

	private ParentObjectMover	mover;
	public NotificationPopup	popupSample;
	private NotificationPopup	popup;

	void Awake() {
		mover = gameObject.GetComponent<ParentObjectMover>();
	}

	void OnClick() {
		// Clicks during a move are ignored.
		if( mover.isMoving == true ) {
			return;
		}

		toggleNotificationPopup();
	}

	public void toggleNotificationPopup() {
		if( popup == null && popupSample != null ) {
			mover.moveIn( gameObject );
		}else {
			mover.moveOut( gameObject );
		}
	}

	void parentObjectMoveInEnded() {
		if( popup == null && popupSample != null ) {
			// The popup becomes a sibling of this button, placed 310 units right along x.
			GameObject g = NGUITools.AddChild( gameObject.transform.parent.gameObject, popupSample.gameObject );
			g.transform.localPosition = new Vector3( 310f, 0f, 0f );
			popup = g.GetComponent<NotificationPopup>();
			if( popup != null ) {
				popup.parentButton = this;
			}
		}
	}

	void parentObjectMoveOutEnded() {
		if( popupSample != null ) {
			Destroy( popup.gameObject );
			popup = null;
		}
	}

}
