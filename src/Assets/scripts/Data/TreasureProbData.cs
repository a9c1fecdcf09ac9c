/*
 * Picks a random tile type by weighted chance for one indexed entry read from an XML node. The
 * constructor reads one integer weight per tile type, keeps only the positive ones and totals them
 * in probSum. randomTileType then walks the weights as running totals to turn one random integer
 * into a type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;		// Xml
using System.Linq;

public class TreasureProbData
{
    int mIndex;
    
    
    /// <summary>
    /// Weights by tile type; only types whose XML weight is above zero are present.
    /// </summary>
    Dictionary<ETileType, int> probDic;
    /// <summary>
    /// Sum of all stored weights, used as the exclusive upper bound of the random draw.
    /// </summary>
    int probSum;

    public TreasureProbData(XmlNode _n)
    {
        mIndex = Utility.XmlParseInt(_n, "index");
        probDic = new Dictionary<ETileType, int>();
        
        setValueInList(ETileType.Explosive_Line_ForTreasure,_n,"exp_line");
        setValueInList(ETileType.Explosive_3COMBO,_n,"exp_cross");
        setValueInList(ETileType.Explosive_CrossDiagonal,_n,"exp_diag");
        setValueInList(ETileType.Explosive_Chess,_n,"exp_check");
        setValueInList(ETileType.Explosive_5COMBO,_n,"exp_bigbomb");
        setValueInList(ETileType.Explosive_7COMBO,_n,"exp_bigcross");
        setValueInList(ETileType.Wire,_n,"wire");
        setValueInList(ETileType.Crystal,_n,"bush_wire");
        setValueInList(ETileType.Rock,_n,"rock");
        setValueInList(ETileType.Virus,_n,"flower");
        setValueInList(ETileType.WeakVirus,_n,"flower_weak");
        setValueInList(ETileType.CrystalVirus,_n,"bush_flower");
        setValueInList(ETileType.CrystalWeakVirus,_n,"bush_flower_weak");


        probSum = 0;
        foreach( int probValue in probDic.Values) probSum += probValue;
    }

    /// <summary>
    /// Zero and negative weights are skipped, so those types can never be drawn and do not appear
    /// in possibleTypes.
    /// </summary>
    private void setValueInList(ETileType _type, XmlNode _n, string _key)
    {
        int value = Utility.XmlParseInt(_n,_key);
        if(value > 0){
            probDic.Add(_type, value);
        }
    }
    
    public ETileType randomTileType
    {
        get
        {
            // Integer draw in 0..probSum-1. Example: rock 3 then wire 1 gives probSum 4; a draw of
            // 0 to 2 falls under rock's running total of 3 and a draw of 3 under wire's total of
            // 4, in the dictionary's enumeration order.
            int randValue = UnityEngine.Random.Range(0,probSum);
            int probSumSoFar = 0;
            // With no positive weights the dictionary is empty, the loop does not run and Invalid
            // is returned.
            ETileType type = ETileType.Invalid;
            foreach(ETileType tileType in probDic.Keys)
            {
                int probValue = probDic[tileType];
                probSumSoFar += probValue;
                if(randValue < probSumSoFar)
                {
                    type = tileType;
                    break;
                }
            }

            // The line-bomb entry stands for either direction: Range(0, 2) gives 0 or 1, so
            // horizontal and vertical are equally likely.
            if( type == ETileType.Explosive_Line_ForTreasure ) {
                int val = UnityEngine.Random.Range( 0, 2 );
                if( val == 0) {
                    // 가로
                    type = ETileType.Explosive_Hor;
                } else {
                    // 세로
                    type = ETileType.Explosive_Ver;
                }
            }
            
            return type;
        }
    }

    
    public int index
    {
        get
        {
            return mIndex;
        }
    }

    public List<ETileType> possibleTypes
    {
        get
        {
            return probDic.Keys.ToList();
        }
    }
}
