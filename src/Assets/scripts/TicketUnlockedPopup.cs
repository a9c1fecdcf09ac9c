/*
 * Popup shown when a map's ticket is unlocked. Setting ticketData looks up the map's chapter and
 * fills the label and sprite from it, so it must be set before the OK button is used. initPopup
 * keeps the label's starting text and plays the unlock sound. okButtonClicked saves the map index,
 * tells any MapPlateDraggable in the scene, logs the unlock, and moves the popup out.
 */
using UnityEngine;

public class TicketUnlockedPopup : PopupNormalBig {
	
	public UISprite episodeSprite;
	public UILabel episodeLabel;

	string originEpisodeString;
	
	TicketData mTicketData;
	public TicketData ticketData {
		set {
			mTicketData = value;
			
			MapData tMapData = GameDataManager.Instance.getMapData( mTicketData.mapID );
			int chapter = tMapData.getChapter();
			
			// "##" in the localized text becomes the chapter number. For chapter 3, the sprite
			// below is "unlock_chapter_3".
			string tText = Localization.Get( "ticket_unlocked" ).Replace( "##", chapter.ToString( ) );
			tText += "\n" + Localization.Get( "ticket_applause" );
			
			episodeLabel.text = tText ;
			
			episodeSprite.spriteName = "unlock_chapter_" + chapter.ToString();
		}
	}
	
	protected override  void initPopup ()
	{
		base.initPopup ();
		originEpisodeString = episodeLabel.text;
		MapSceneSound.Play.playSound ( EMapSceneSound.MapUnlock ) ;
	}
	
	void okButtonClicked() {
		
		GameDataManager.Instance.saveIndex ( mTicketData.mapID, false ) ;
		
		// set map targeting
		MapPlateDraggable tMPDObject = FindObjectOfType( typeof( MapPlateDraggable ) ) as MapPlateDraggable;
		// Only runs when a MapPlateDraggable exists in the scene.
		if( tMPDObject != null ) {
			tMPDObject.ticketUnlocked( );
		}
		
		string tEventName = "TicketUnlock_" + mTicketData.mapID.ToString() ;
		EventLogManager.sharedManager.saveEvent(EEventType.TicketUnlock, mTicketData.mapID.ToString(), 1);
		
		FiveRocksUnity.FiveRocks.TrackEvent ( "TICKET", "TicketOpen", "" + mTicketData.mapID, "" + UserDataManager.Instance.money, 0 ) ;
		
		moveOut(true);
	}
}
