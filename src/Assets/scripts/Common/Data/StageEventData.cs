/*
 * Builds one stage event from an XML node's attributes. When the base class's translation pass
 * calls translateAllString, the localized story text becomes a list of story pages. All other
 * values are exposed read-only.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageEventData : LocalStringContainingData {
	private int mIndex;
	private int mMapID;
	private int mImageIndex;
	private EStageEventType mEventType;
	
	private string storyKey;
	private string mTitle;
	private string mDesc;
	
	public List<string> storys { get; protected set; }
	public string quote { get; protected set; }
	
	
	public StageEventData(System.Xml.XmlNode _n) {
		mIndex = Utility.XmlParseInt(_n, "index");
		mMapID = Utility.XmlParseInt(_n, "map_id");
		mImageIndex = Utility.XmlParseInt(_n, "image_index");
		storyKey = Utility.XmlParseString(_n, "story");
		
		// The integer attribute is cast straight to EStageEventType, so a number with no matching
		// member becomes an unnamed enum value rather than an error.
		mEventType = (EStageEventType)Utility.XmlParseInt(_n, "type");
		
		mTitle = Utility.XmlParseString(_n, "title");
		
		mDesc = Utility.XmlParseString(_n, "desc");
	}

	protected override void translateAllString ()
	{
		base.translateAllString ();
		
		string s = Localization.Get(storyKey);
		
		// Each '/' marks a page break: a localized "A/B" yields storys ["A", "B"], and text
		// without '/' yields a single entry.
		string[] ss = s.Split('/');
		
		storys = new List<string>();
		
		foreach(string t in ss) {
			storys.Add(t);
		}
	}
	
	public int index {
		get {
			return mIndex;
		}
	}
	
	public int mapID {
		get {
			return mMapID;
		}
	}
	
	public int imageIndex {
		get {
			return mImageIndex;
		}
	}
	
	public EStageEventType eventType {
		get {
			return mEventType;
		}
	}
	
	public string title {
		get {
			return mTitle;
		}
	}
	
	public string desc {
		get {
			return mDesc;
		}
	}
}
