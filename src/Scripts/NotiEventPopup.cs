/*
 * Shows a stage event notice popup with a localized title, a localized description and an optional
 * image, and plays the popup sound when it opens. setStageEventData must be called before either
 * button handler runs, because both read mData. Both buttons record the event index in the user
 * data cache, notify the map if one is found, and slide the popup out. The OK button also posts a
 * ClickWickedStage message for wicked-stage events.
 */
using UnityEngine;

public class NotiEventPopup : PopupNormalBig {

	public UILabel			labelTitle;
	public UILabel			labelDesc;
	public UISprite			spImage;

	private StageEventData	mData;

	protected override void initPopup()
	{
		base.initPopup();

		MapSceneSound.Play.playSound( EMapSceneSound.PopupAppear );
	}

	public void setStageEventData( StageEventData data ) {
		mData = data;

		labelTitle.text = Localization.Get( data.title );
		labelDesc.text = Localization.Get( data.desc );

		// An index of -1 keeps whatever sprite the prefab already shows; any other value selects
		// the sprite named "noti_" plus that index.
		if( data.imageIndex != -1 ) {
			spImage.spriteName = "noti_" + data.imageIndex;
		}
	}

	void closeButtonClicked() {
		UserDataManager.Instance.addConfirmEventPopupCache( mData.index );
		MapPlateDraggable map = FindObjectOfType( typeof(MapPlateDraggable) ) as MapPlateDraggable;
		if( map != null ) {
			map.notiEventPopupClosed();
		}
		moveOut( true );
	}
	
	void okButtonClicked() {
		UserDataManager.Instance.addConfirmEventPopupCache( mData.index );
		MapPlateDraggable map = FindObjectOfType( typeof(MapPlateDraggable) ) as MapPlateDraggable;
		if( map != null ) {
			map.notiEventPopupClosed();
		}
		moveOut( true );

		// This check runs after moveOut has started, so the message goes out while the popup is
		// leaving.
		if( mData.eventType == EStageEventType.EventWickedStagePopup ) {
			NotificationCenter.Instance.PostNotification( Message.ClickWickedStage );
		}
	}

}
