/*
 * Holds one daily bonus entry read from an XML node's index, phase, type and value fields. The
 * value is a coin amount or an item code, depending on the type.
 */
using UnityEngine;
using System.Xml;

public class DailyBonusData
{
    private int mIndex;
    private int mPhase;
    private EDailyBonusType mType;
    private int mRewardCoin;
    private EItemType mRewardItemType;
    
    public DailyBonusData (XmlNode _n)
    {
        this.mIndex = Utility.XmlParseInt(_n, "index");
        this.mPhase = Utility.XmlParseInt(_n, "phase");
        mType = (EDailyBonusType)Utility.XmlParseInt(_n, "type");
        this.setRewardValue(mType, Utility.XmlParseInt(_n, "value"));
    }
    
    private void setRewardValue(EDailyBonusType _type, int _value)
    {
        // Both rewards are reset first, so each entry carries at most one. A Coin entry keeps
        // EItemType.Invalid, an item entry keeps 0 coins, and any other type leaves both empty.
        mRewardCoin = 0;
        mRewardItemType = EItemType.Invalid;
        
        if (_type == EDailyBonusType.Coin)
        {
            mRewardCoin = _value;
        }
        else if (_type == EDailyBonusType.BGameItem)
        {
            // The value is resolved among before-game items here, and among in-game items in the
            // branch below.
            mRewardItemType = Utility.FindItemType(_value, EItemKindType.BeforeGame);
        }
        else if (_type == EDailyBonusType.InGameItem)
        {
            mRewardItemType = Utility.FindItemType(_value, EItemKindType.InGame);
        }
    }
    
    public int index { get { return this.mIndex; } }
    public int phase { get { return this.mPhase; } }
    public EDailyBonusType type { get { return this.mType; } }
    public int rewardCoin { get { return this.mRewardCoin; } }
    public EItemType rewardItemType { get { return this.mRewardItemType; } }
}
