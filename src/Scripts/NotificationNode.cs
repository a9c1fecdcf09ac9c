/*
 * Shows one notification's title and content; on removeButtonClicked it asks the parent popup to
 * remove it, and does nothing if no parent was set.
 */
using UnityEngine;

public class NotificationNode : MonoBehaviour {

	public 		UILabel 				titleLabel;
	public 		UILabel					contentLabel;

	protected	NotificationPopup		mParentPopup;

	public NotificationPopup parentPopup {
		set {
			mParentPopup = value;
		}
	}

	virtual public void setData( NotificationData _data ) {
		titleLabel.text = _data.title;
		contentLabel.text = _data.content;
	}

	void removeButtonClicked() {
		if( mParentPopup != null ) {
			mParentPopup.nodeRemoved( this );
		}
	}
}
