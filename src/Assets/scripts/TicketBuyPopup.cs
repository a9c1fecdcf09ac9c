/*
 * Offers to unlock a ticket with in-game money. Setting ticketData stores the ticket and rewrites
 * the episode label from localized text filled with the map's chapter and the ticket price. On
 * buy, a successful deduction marks the ticket unlocked, syncs the score to the server, logs
 * events and adds an unlocked popup beside this one. A failed deduction opens the gem purchase
 * popup instead.
 */
using UnityEngine;

public class TicketBuyPopup : PopupNormalBig {

	public UILabel priceLabel;
	public UILabel episodeLabel;
	
	TicketData mTicketData;
	
	string originEpisodeString;
	
	public TicketUnlockedPopup unlockedPopupSample;
	
	// Use this for initialization
	protected override void initPopup () {
		base.initPopup ();
		
		// Captures the label's inspector text before the ticketData setter overwrites it.
		originEpisodeString = episodeLabel.text;
	}
	
	public TicketData ticketData {
		set {
			mTicketData = value ;
			episodeLabel.text = episodeString ;
		}
	}
	
	private string episodeString {
		get {
			if( mTicketData == null )
				return "ERROR" ;
			
			MapData tMapData = GameDataManager.Instance.getMapData( mTicketData.mapID );
			if( tMapData == null ) {
				return "ERROR!";
			}

			int chapter = tMapData.getChapter() ;
			
			string retString = Localization.Get( "congratuation" );
			
			// "##" is replaced by the chapter here and by the price on the next line. There, each
			// "/" also becomes a line break.
			retString += "\n" + Localization.Get( "ticket_reached" ).Replace( "##", chapter.ToString ( ) ) ;
			retString += "\n" + Localization.Get( "ticket_will_unlock" ).Replace( "##", mTicketData.price.ToString ( ) ).Replace( "/","\n" );
			
			return retString ;
		}
	}
	
	private void buyButtonClicked( ) {
		if( mTicketData == null ) {
			CGLog.Error( "Set TicketData First" );
			return ;
		}
		
		// The price is passed as a negative amount, and the bool result decides which branch runs.
		if( UserDataManager.Instance.addMoney( mTicketData.price * -1 ) ) {
			willBeDestroyed = true ;
			
			ProcessSaveManager.sharedManager.setTicketUnlocked( mTicketData.index );

			// 서버에 동기화
			SceneSingleton<NetworkHandler>.Instance.updateUserScore( GameDataManager.Instance.maxReachedIndex-1, UserDataManager.Instance.totalStarCount, mTicketData.index, networkHandlerOnUpdateUserScore );

			SoundManager.playCoinSound( );
			
			// This is read after the deduction, so the event log records the remaining balance.
			int moneyWillBeSetted = UserDataManager.Instance.money;
			EventLogManager.sharedManager.saveEvent( EEventType.TicketOpen, mTicketData.mapID.ToString(), moneyWillBeSetted.ToString() );
			FlurryLogManager.sharedManager.logTicketUnlockEvent( mTicketData.index+1 ) ;
			
			// The unlocked popup is added as a sibling under this popup's parent. If the sample
			// lacks the component, the method returns before positioning it.
			GameObject tUnlockedObj = NGUITools.AddChild( gameObject.transform.parent.gameObject, unlockedPopupSample.gameObject ) ;
			TicketUnlockedPopup tTUnlockedComp = tUnlockedObj.GetComponent<TicketUnlockedPopup>( );
			if( tTUnlockedComp == null ) return;
			
			MapPlateDraggable tMPDraggable = FindObjectOfType( typeof( MapPlateDraggable ) ) as MapPlateDraggable;
			// It falls back to the origin when no MapPlateDraggable is in the scene.
			tTUnlockedComp.transform.localPosition = tMPDraggable != null ? tMPDraggable.ticketDest : new Vector3( 0, 0, 0);
			
			tTUnlockedComp.ticketData = mTicketData;
		}
		else {
			GemBuyPopup.MakeGemPopup( );
			
			EventLogManager.sharedManager.saveEvent(EEventType.GemPopupAppearAtTicket, Utility.mapIDForLog(true).ToString(), 1);
			
			FiveRocksUnity.FiveRocks.TrackEvent ( "COIN", "CoinBuyPopup", "" + GameDataManager.Instance.maxReachedIndex, null, 0 ) ;
		}
	}
	
	void closeButtonClicked() {
		moveOut( true );
	}
	
	protected void networkHandlerOnUpdateUserScore( NetworkResult result ) {
		// The server reply is only logged and does not affect the popup.
		Debug.Log( "networkHandlerOnUpdateUserScore : " + result.response );
	}
}
