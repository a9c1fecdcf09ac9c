/*
 * Reads one gravity setting from an XML node: index, initial direction and change type. For any
 * type other than NoChange it also reads a value and a step. Under MakeGBlock, a value that is not
 * a plain integer is split on '/' into gravity blocks on the board and ignite count. Otherwise the
 * unused fields stay zero.
 */
using System.Xml;
using UnityEngine;
using System;

public class GravityData {
	private int mIndex;
	private EGravityDirection mInitialDirection;
	private EGravityChangeType mChangeType;
	private int mChangeValue;
	private int mGravityBlockCountOnBoard;
	private int mGravityBlockIgniteCount;
	private EGravityStepChange mChangeStep;

	public GravityData(XmlNode _n) {
		mIndex = Utility.XmlParseInt(_n, "index");
		mInitialDirection = (EGravityDirection)Utility.XmlParseInt(_n, "initial");
		mChangeType = (EGravityChangeType)Utility.XmlParseInt(_n, "type");
		if(mChangeType != EGravityChangeType.NoChange) {
			string valueString = Utility.XmlParseString(_n, "value");
			// Under MakeGBlock, "3/5" gives a board count of 3 and an ignite count of 5. A plain
			// "4" gives change value 4 and both counts 0.
			if(!int.TryParse(valueString, out mChangeValue) &&
				mChangeType == EGravityChangeType.MakeGBlock) {
				string[] splitted = valueString.Split('/');
				if(!int.TryParse(splitted[0], out mGravityBlockCountOnBoard)) {
					CGLog.Error("PARSE FAILED");
				}
				if(!int.TryParse(splitted[1], out mGravityBlockIgniteCount)) {
					CGLog.Error("PARSE FAILED");
				}
			} else {
				mGravityBlockCountOnBoard = 0;
				mGravityBlockIgniteCount = 0;
			}
			mChangeStep = (EGravityStepChange)Utility.XmlParseInt(_n, "step");
		} else {
			// With NoChange, every field except index, direction and type is fixed.
			mChangeValue = 0;
			mGravityBlockCountOnBoard = 0;
			mGravityBlockIgniteCount = 0;
			mChangeStep = EGravityStepChange.NoChange;
		}
	}
	public int index {
		get {
			return mIndex;
		}
	}

	public EGravityDirection initialDirection {
		get {
			return mInitialDirection;
		}
	}

	public int changeValue {
		get {
			return mChangeValue;
		}
	}
	public int gravityBlockCountOnBoard {
		get {
			return mGravityBlockCountOnBoard;
		}
	}
	public int gravityBlockIgniteCount {
		get {
			return mGravityBlockIgniteCount;
		}
	}

	public EGravityChangeType changeType {
		get {
			return mChangeType;
		}
	}
	public EGravityStepChange changeStep {
		get {
			return mChangeStep;
		}
	}

}
