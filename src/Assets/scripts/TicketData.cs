/*
 * Holds one ticket record read from an XML node: its index, map id, unlock type, price, image
 * index, plus keys for its story and quote. The translateAllString override turns those keys into
 * localized text. The story text is split into separate entries, and the quote is replaced in
 * place by its translation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;


public class TicketData : LocalStringContainingData {
	
	public TicketData( XmlNode _n ) {
		mIndex = Utility.XmlParseInt( _n, "index" ) ;
		mMapID= Utility.XmlParseInt( _n, "map_id" );
		mUnlockType = (ETicketUnlockType) Utility.XmlParseInt( _n, "type" );
		mPrice = Utility.XmlParseInt( _n, "price" );
		storyKey = Utility.XmlParseString( _n, "story" );
		quote = Utility.XmlParseString( _n, "quote" );
		mImageIndex = Utility.XmlParseInt( _n, "image_index" );
	}
	
	public List<string>	storys { get; protected set; }
	public string			quote { get; protected set; }
	
	protected override void translateAllString( ) {
		base.translateAllString ( ) ;

		// story parsing
		string storyList = Localization.Get( storyKey );
		// Splits on '/', so "A/B/C" gives three story entries and text without a slash gives one.
		string[] _ary = storyList.Split(new char[]{'/'});
		storys = new List<string>();
		foreach( string _s in _ary ) {
			storys.Add( _s );
		}

		// quote
		quote = Localization.Get( quote );
	}
	
	int mIndex;
	int mMapID;
	public int index { get { return mIndex; } }
	public int mapID { get { return mMapID; } }

	ETicketUnlockType mUnlockType;
	public ETicketUnlockType unlockType { get { return mUnlockType; } }
	
	int mPrice;
	public int price { get { return mPrice; } }

	string storyKey ;
	
	int mImageIndex;
	public int imageIndex { get { return mImageIndex; } }
}
