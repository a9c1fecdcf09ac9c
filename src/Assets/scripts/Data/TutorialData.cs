/*
 * Holds one tutorial step read from XML: map, step type, pause flag, face and extra data. Its
 * dialogue text is filled in from the localization table by translateAllString, using the stored
 * key.
 */
using UnityEngine;
using System.Xml;		// Xml

public class TutorialData : LocalStringContainingData
{
    int mIndex;
    public int index                { get { return mIndex; } }
    int mMapID;
    public int mapID                { get { return mMapID; } }
    ETutorialDataType mDataType;
    public ETutorialDataType dataType{get { return mDataType; }}
    string mDialogue;
    public string dialogue          { get { return mDialogue; } }
    bool mPauseGame;
    public bool pauseGame           { get { return mPauseGame; } }
    ETutorialFaceType mFaceType;
    public ETutorialFaceType faceType { get { return mFaceType; } }
    string mETCData;
    public string etcData           { get { return mETCData; } }
    string dialogueKey;

    /// <summary>
    /// True only for Dialogue and Guide steps.
    /// </summary>
    public bool isUsingUIPanel
    {
        get{
            if( dataType == ETutorialDataType.Dialogue
               || dataType == ETutorialDataType.Guide )
            {
                return true;
            }
            return false;
        }
    }
    
    public TutorialData( XmlNode _n )
    {
        mIndex = Utility.XmlParseInt(_n, "index");
        mMapID = Utility.XmlParseInt(_n, "map_id");
        mDataType = (ETutorialDataType)Utility.XmlParseInt(_n,"type");
        // Only the key is stored here; mDialogue stays unset until translateAllString resolves it.
        dialogueKey = Utility.XmlParseString(_n,"dialogue");
        mPauseGame = Utility.XmlParseBool(_n,"pause");
        mFaceType = (ETutorialFaceType)Utility.XmlParseInt(_n,"face");
        mETCData = Utility.XmlParseString(_n,"etc_data");
    }

    /// <summary>
    /// Copies a step under another type, with the index negated (5 becomes -5). The translated
    /// dialogue is copied but dialogueKey is not, so this override's lookup is skipped for the copy
    /// and the copied text is kept.
    /// </summary>
    public TutorialData(TutorialData _originData, ETutorialDataType _type)
    {
        mIndex = _originData.index * -1;
        mMapID = _originData.mapID;
        mDataType = _type;
        mDialogue = _originData.dialogue;
        mPauseGame = _originData.pauseGame;
        mFaceType = _originData.faceType;
        mETCData = _originData.etcData;
    }

    protected override void translateAllString ()
    {
        base.translateAllString ();
        // An empty or unknown key leaves mDialogue unchanged.
        if( !string.IsNullOrEmpty(dialogueKey) 
           && Localization.Exists(dialogueKey))
        {
            mDialogue = Utility.lineChangeConvertedString( Localization.Get(dialogueKey) );
        }
    }
}
