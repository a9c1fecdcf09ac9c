/*
 * Parses one marble goal entry from an XML node into fields that are read once in the constructor
 * and exposed read-only. The fields are the index, marble type, required, on-map and starting
 * counts, and coordinate lists for starting positions and new-marble drops.
 */
using System.Collections.Generic;
using System.Xml;

public class MarbleData
{
    private int mIndex;
    
    private int mMarbleID;
    private int mRequireCount;
    private int mOnMapCount;
    private int mStartCount;
    private List<StCoordData> mStartMap;
    private List<StCoordData> mNewMarbleDropMap;
    
    public MarbleData(XmlNode _n)
    {
        mIndex = Utility.XmlParseInt(_n, "index");
        
        mMarbleID = Utility.XmlParseInt(_n, "marbleid");
        mRequireCount = Utility.XmlParseInt(_n, "req_count");
        mOnMapCount = Utility.XmlParseInt(_n, "onmap_count");
        mStartCount = Utility.XmlParseInt(_n, "start_count");

        mStartMap = Utility.CoordDataListFromString(Utility.XmlParseString(_n, "start_map")); 
       
        // An explicit start_map overrides start_count: start_count 5 with three coordinates gives
        // startCount 3, while an empty map keeps the XML count.
        if(mStartMap.Count > 0){
            mStartCount = mStartMap.Count;
        }

        mNewMarbleDropMap = Utility.CoordDataListFromString(Utility.XmlParseString(_n, "drop_new"));
    }
    
    public int index
    {
        get { return mIndex; }
    }
    
    public int marbleID
    {
        get { return mMarbleID; }
    }
    
    /// <summary>
    /// Display name for marble IDs 0–3. Any other ID gives "Unknown" plus the number, for example
    /// "Unknown7".
    /// </summary>
    public string name
    {
        get {
            switch(mMarbleID)
            {
            case 0:
                return "Frog";
            case 1:
                return "Hat";
            case 2:
                return "Pumpkin";
            case 3:
                return "Paw";
            default:
                return "Unknown" + mMarbleID;
            }
        }
    }

    public int requireCount
    {
        get { return mRequireCount; }
    }

    public int onMapCount
    {
        get { return mOnMapCount; }
    }

    public int startCount
    {
        get { return mStartCount; }
    }

    public List<StCoordData> startMap
    {
        get { return mStartMap; }
    }
    
    public List<StCoordData> newMarbleDropMap
    {
        get { return mNewMarbleDropMap; }
    }
}
