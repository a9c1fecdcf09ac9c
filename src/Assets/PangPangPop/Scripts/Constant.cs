/*
 * A lazily created singleton that holds game-wide integer settings in an array indexed by
 * EConstant, plus a fixed 480 by 800 window size.
 */
using UnityEngine;

public class Constant
{
    private static Constant singletonInstance = null;
    
	#region Singleton class: Constant
	public static Constant Instance
	{
	    get 
	    {
	        if (Constant.singletonInstance == null) 
	        {
	        	Constant.singletonInstance = new Constant();
	        	
	            if (Constant.singletonInstance == null)
	            {
	            	CGLog.Normal("Cannot find constant.");
	            }
	        }
	        
	        return Constant.singletonInstance;
	    }
	}
	#endregion
	
	#region const string in game
	int[] constantList;
	
	public Constant()
	{
		// The array is sized by EConstant.Max, so every enum value below Max has a slot, and
		// entries not set here read as 0.
		constantList = new int[(int)EConstant.Max];
		constantList[(int)EConstant.NumberFall] = 6;
		constantList[(int)EConstant.NumberToEmpty] = -100000000;
	}
	
	public int Get(EConstant _c)
	{
		// Passing EConstant.Max or any higher value throws IndexOutOfRangeException.
		return constantList[(int)_c];
	}
	#endregion
	
	public Vector2 windowSize()
	{
		return new Vector2(480f, 800f);
	}
}
