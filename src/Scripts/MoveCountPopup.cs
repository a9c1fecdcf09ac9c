/*
 * Popup whose OK and Cancel buttons both close it and send popupClosed with false to the receiver
 * set by setPopupReceiver.
 */
using UnityEngine;

public class MoveCountPopup : MonoBehaviour {

	public FunctionCallButton 	okButton;
	public FunctionCallButton 	cancelButton;

	private GameObject popupReceiver = null;
	
	void Awake()
	{
		okButton.setReceiver( gameObject );
		cancelButton.setReceiver( gameObject );
	}

	public void setPopupReceiver( GameObject _g ) {
		popupReceiver = _g;
	}

	void okButtonClicked()
	{
		endPopup( false );
	}

	void cancelButtonClicked()
	{
		endPopup( false );
	}

	void endPopup( bool _itemBought )
	{
		// Destroy takes effect at the end of the frame, so the message below still goes out.
		Destroy( gameObject );
		
		// sending message to receiver
		if( popupReceiver != null ) {
			popupReceiver.SendMessage( "popupClosed", _itemBought );
		}
	}
	
}
