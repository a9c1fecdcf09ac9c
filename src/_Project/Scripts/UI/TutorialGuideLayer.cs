/*
 * Plays a looping tutorial demonstration on a small grid of tile sprites built from the tutorial's
 * etcData string. setTutorialData parses the string, builds preset and filler sprites, records
 * moves and removals, and starts the moves. Each finished move tween reports to movingObjectEnded,
 * and when the count of running tweens reaches zero the removal effects play; restartAnimation
 * then rebuilds the grid and replays the same moves. guideObjectDic maps a grid index to the
 * sprite currently shown there and is rewritten as sprites arrive. The OK button stays offscreen
 * until the first replay starts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TutorialGuideLayer : TutorialLayer
{
	/// <summary>
	/// Values are cast from StCoordData.id; tileTypeForDataType maps SameColor, Normal and any
	/// unlisted id to ETileType.Normal.
	/// </summary>
	private enum EGuideBlockType
	{
		Normal	= -1,		//DATA_ID = -1
		SameColor,	//DATA_ID = 0
 		M4,			//DATA_ID = 1
		M5,			//DATA_ID = 2
		M6,			//DATA_ID = 3
		Combo3,		//DATA_ID = 4
		Combo5,		//DATA_ID = 5
		Combo7,		//DATA_ID = 6
		
	}

	/// <summary>
	/// Set through dialogueLayer; okButtonClicked destroys its game object, so it must be assigned
	/// before the button is clicked.
	/// </summary>
	private TutorialDialogueLayer mDialogueLayer = null;

	public UISprite arrowSprite = null;
	public UISprite areaSprite = null;

	public UIButton okButton = null;
	public UILabel okButtonLabel = null;

	private Vector3			arrowStartPosition;
	private int movingCount = 0;
	private int maxRow = 0;
	private int maxCol = 0;
	private int movingMaxCol = 0;
	private int showResetSprite = 0;

	/// <summary>
	/// Scales the base tile spacing; setArea replaces a zero or negative value with 1.
	/// </summary>
	public float tileSizeAdjustValue = 0.0f;
	private Vector3 tileStartPosition = Vector3.zero;
	private Vector3 tileSize = Vector3.zero;

	private Dictionary<int, TutorialGuideObject>	guideObjectDic	= null;//Key: Destination(Index), Value: Destroy the object later when the moving is finished.
	/// <summary>
	/// Cells with fixed special types; makeRestSprites skips every cell listed here.
	/// </summary>
	private List<StCoordData>						presetList		= null;
	private Dictionary<int, int>					movingDestDic	= null;//Key: Start, Value: Destination
	private Dictionary<int, ETileType>				willRemoveKeyDic= null;//Key: Destination(Index), value: The type of changed sprite
	private UIAtlas									atlas			= null;
	private int animationCount							= 0;

	public TutorialDialogueLayer dialogueLayer
	{
		set
		{
			mDialogueLayer = value;
			mDialogueLayer.dialogueObject.transform.localPosition = new Vector3(0.0f, 250.0f, 0.0f);
			mDialogueLayer.setOkButtonVisible(false);
		}
	}

	/// <summary>
	/// Grid indices are column-major, so index = col * maxRow + row: with maxRow 4, row 1 col 2 is
	/// 9, and findRowNCol(9) gives back row 1, col 2. Both need maxRow above zero.
	/// </summary>
	private int findIndex(int _row, int _col)
	{
		return _col * maxRow + _row;
	}

	private void findRowNCol(int _index, out int _row, out int _col)
	{
		_row = _index % maxRow;
		_col = _index / maxRow;
	}

	protected override void initLayer()
	{
		base.initLayer();

		guideObjectDic	= new Dictionary<int, TutorialGuideObject>();
		movingDestDic	= new Dictionary<int, int>();
		willRemoveKeyDic= new Dictionary<int, ETileType>();
		atlas			= AtlasLoader.Loader.commonAtlas;

		tileStartPosition	= areaSprite.transform.localPosition;
	}

	#region Setting Field
	public override void setTutorialData(TutorialData _data)
	{
		base.setTutorialData(_data);
		// Shifted 1000 units down to hide it; restartAnimation shifts it back on the first replay.
		okButton.transform.localPosition += new Vector3(0.0f, -1000.0f, 0.0f);
		// Depths relative to the area: effects +1, tiles +3, arrow +4, so the arrow draws above
		// the tiles.
		arrowSprite.depth = areaSprite.depth + 4;
		areaSprite.alpha = 0.0f;

		// etcData holds five '/'-separated fields: "rows,cols", the preset list, the filler
		// visibility flag, the move list and the removal list. The order of calls matters: tile
		// size must exist before sprites are placed, and presets must exist before setMovingDest
		// checks the arrow's start cell.
		string[] data = _data.etcData.Split(new char[] {'/'});
		setMaxRowNCol(data[0]);
		setArea();

		setPresetList(data[1]);
		makePresetSprites();
		setShowResetSprite(data[2]);
		makeRestSprites();

		setMovingDest(data[3]);
		setWillRemovedKey(data[4]);

		moveSpriteStart();

	}

	private void setMaxRowNCol(string _data)
	{
		string[] tmp = _data.Split(new char[] {','});

		// A failed parse only logs a warning; no fallback value is set.
		if(!int.TryParse(tmp[0], out maxRow) || maxRow < 0 || !int.TryParse(tmp[1], out maxCol) || maxCol < 0)
		{
			CGLog.Warning("Parse Failed");
		}
	}

	private void setArea()
	{//Set guideline area and each sprite's size
		if(tileSizeAdjustValue <= 0.0f)
		{
			tileSizeAdjustValue = 1.0f;
		}

		// Spacing shrinks once there are more than three columns: with adjust 1 and maxCol 6,
		// tileSize is (75,80)*3/6 = (37.5,40); with maxRow 5 the area becomes 37.5*5*1.1 = 206
		// wide and 40*6*1.1 = 264 high.
		Vector3 tempVector = new Vector3(75.0f, 80f) * tileSizeAdjustValue;
		int MIN = 3;
		int tempInt = maxCol;
		if(tempInt < MIN)
		{
			tempInt = MIN;
		}
		tileSize = tempVector * ((float)MIN / (float)tempInt);

		Vector3 temp = tileSize;
		temp.x *= maxRow * 1.1f;
		temp.y *= maxCol * 1.1f;
		areaSprite.width	= (int)temp.x;
		areaSprite.height	= (int)temp.y;
	}


	private void setPresetList(string _data)
	{
		if(presetList != null && presetList.Count > 0)
		{
			presetList.Clear();
		}
		presetList = Utility.CoordDataListFromString(_data);
	}

	private void setShowResetSprite(string _data)
	{
		int tempInt = 0;
		int.TryParse(_data, out tempInt);
		showResetSprite = tempInt;
	}

	private	void makePresetSprites()
	{//If the type is same, Not newly made, Just changed
		if(presetList == null || presetList.Count > 0)
		{
			// All preset tiles share one random color from the six values 0–5, drawn again on each
			// replay.
			int randomColorNumber	= UnityEngine.Random.Range(0, 6);
			ETileColor colorType	= (ETileColor)randomColorNumber;
			foreach(StCoordData one in presetList)
			{
				int index = findIndex(one.row, one.col);
				EGuideBlockType blockData	= (EGuideBlockType)one.id;
				ETileType tileType			= tileTypeForDataType(blockData);

				TutorialGuideObject tg	= null;
				// A sprite already at this index is reused and moved back to its cell, so replays
				// do not create duplicates.
				if(!guideObjectDic.ContainsKey(index))
				{
					UISprite tempSprite		= makeOneSprite(one.row, one.col, tileType, colorType);
					tg						= tempSprite.gameObject.AddComponent<TutorialGuideObject>();
					guideObjectDic.Add(index, tg);
				}
				else
				{
					tg						=  guideObjectDic[index];
					tg.transform.localPosition = positionWithRowNCol(one.row, one.col);
				}
				if(tg != null)
				{
					tg.setDatas(colorType, tileType);
					tg.sprite.alpha = 1.0f;
				}
			}
		}
	}

	/// <summary>
	/// Visits cells column by column, so lower neighbours are placed before findTileColor checks
	/// them. Filler tiles are visible only when the etcData flag is 1; any other or unparsable
	/// value hides them.
	/// </summary>
	private void makeRestSprites()
	{
		for(int i = 0; i < maxCol; ++i)
		{
			for(int j = 0; j < maxRow; ++j)
			{
				bool makeOrNot = false;
				foreach(StCoordData one in presetList)
				{
					if(one.row == j && one.col == i)
					{
						makeOrNot = true;
						break;
					}
				}
				if(makeOrNot)
				{
					continue;
				}
				int index					= findIndex(j, i);
				ETileColor colorType		= findTileColor(j, i);

				TutorialGuideObject tg		= null;
				if(!guideObjectDic.ContainsKey(index))
				{
					UISprite tempSprite = makeOneSprite(j, i, ETileType.Normal, colorType);
					tg = tempSprite.gameObject.AddComponent<TutorialGuideObject>();
					guideObjectDic.Add(index, tg);
				}
				else
				{
					tg = guideObjectDic[index];
					tg.sprite.transform.localPosition = positionWithRowNCol(j, i);
				}
				if(tg != null)
				{
					tg.setDatas(colorType, ETileType.Normal);
					if(showResetSprite == 1)
					{
						tg.sprite.alpha = 1.0f;
					}
					else
					{
						tg.sprite.alpha = 0.0f;
					}
				}
			}
		}
	}

	private ETileType tileTypeForDataType(EGuideBlockType _blockType)
	{
		ETileType returnType = ETileType.Normal;
		switch(_blockType)
		{
		case EGuideBlockType.M4:
			returnType = ETileType.Bomb_M4;
			break;
		case EGuideBlockType.M5:
			returnType = ETileType.Bomb_M5;
			break;
		case EGuideBlockType.M6:
			returnType = ETileType.Bomb_M6;
			break;
		case EGuideBlockType.Combo3:
			returnType = ETileType.Explosive_3COMBO;
			break;
		case EGuideBlockType.Combo5:
			returnType = ETileType.Explosive_5COMBO;
			break;
		case EGuideBlockType.Combo7:
			returnType = ETileType.Explosive_7COMBO;
			break;
		}
		return returnType;
	}

	private UISprite makeOneSprite(int _row, int _col, ETileType _type, ETileColor _color)
	{
		// The sprite's size comes from GameManager's tile size, while its spacing comes from
		// tileSize, so the two can differ.
		string tempName = TileSprite.GetTileSpriteName(_color, _type, false, false);
		UISprite tempSprite = NGUITools.AddSprite(gameObject, atlas, tempName);

		tempSprite.transform.localPosition = positionWithRowNCol(_row, _col);

		tempSprite.width	= GameManager.Instance.tileWidth;

		tempSprite.height	= GameManager.Instance.tileHeight;

		tempSprite.depth	= areaSprite.depth + 3;

		return tempSprite;
	}

	private Vector3 positionWithRowNCol(int _row, int _col)
	{
		// Centers the grid on tileStartPosition: with maxRow 5 and tileSize.x 37.5, centerX is
		// -75, so row 0 sits at x -75 and row 4 at +75. Rows run along x and columns run up along
		// y.
		float centerX = tileSize.x * (maxRow - 1) * -0.5f;
		float centerY = tileSize.y * (maxCol - 1) * -0.5f;

		return new Vector3(centerX + tileSize.x * _row, centerY + tileSize.y * _col, 0.0f) + tileStartPosition;
	}

	private ETileColor findTileColor(int _row, int _col )
	{//Find color randomly to avoid successive same color block
		ETileColor returnColor = ETileColor.Invalid;
		while(true)
		{
			int randomColorNumber	= UnityEngine.Random.Range(0, 6);
			ETileColor colorType	= (ETileColor)randomColorNumber;

			bool isContinuous = false;
			// i = 0..3 yields the four orthogonal offsets (-1,0), (0,-1), (1,0), (0,1) as (row,
			// col). A color is rejected if any existing Normal neighbour has it, and drawing
			// repeats until one passes.
			for(int i = 0; i < 4; ++i)
			{
				int tempRow = i - 1;
				if(tempRow > 1)
				{
					tempRow = tempRow - 2;
				}
				int tempCol = i - 2;
				if(tempCol < -1)
				{
					tempCol = tempCol + 2;
				}

				int tempIndex = findIndex(_row + tempRow, _col + tempCol);
				if(!guideObjectDic.ContainsKey(tempIndex))
				{
					continue;
				}

				TutorialGuideObject tg = guideObjectDic[tempIndex];
				if(tg.color == colorType && tg.type == ETileType.Normal)
				{
					isContinuous = true;
				}
			}

			if(!isContinuous)
			{
				returnColor = colorType;
				break;
			}
		}

		return returnColor;
	}
	#endregion

	#region MakeMovingThings
	private void setMovingDest(string _data)
	{
		// Each ';'-separated entry is "r,c>r,c" for a move the arrow also follows, or "r,c-r,c"
		// for a plain move; entries with neither divider are skipped.
		string[] splitedData = _data.Split(new char[] {';'});

		foreach(string one in splitedData)
		{
			char divider		= '.';
			bool arrowMoving = false;
			if(one.Contains(">"))
			{
				divider			= '>';
				arrowMoving	= true;
			}
			else if(one.Contains("-"))
			{
				divider = '-';
			}
			if(divider != '.')
			{
				setOneMovingDest(one, divider, arrowMoving);
			}
		}
	}

	private void setOneMovingDest(string _movingData, char _divider, bool _arrowMoving)
	{
		string[] splitedMovingData	= _movingData.Split(new char []{_divider});

		string startData			= splitedMovingData[0];
		string[] splitedStartData	= startData.Split(new char[] {','});
		int startRow				= Int32.Parse(splitedStartData[0]);
		int startCol				= Int32.Parse(splitedStartData[1]);

		string destData				= splitedMovingData[1];
		string[] splitedDestData	= destData.Split(new char[] {','});
		int destRow					= Int32.Parse(splitedDestData[0]);
		int destCol					= Int32.Parse(splitedDestData[1]);

		int startIndex				= findIndex(startRow, startCol);
		int destIndex				= findIndex(destRow, destCol);
		// Dictionary.Add throws if two entries share a start cell.
		movingDestDic.Add(startIndex, destIndex);

		// Key -1 stands for the arrow. Only the first '>' move whose start cell holds a sprite
		// gets it, and the arrow starts on that cell and travels to the same destination.
		if(!movingDestDic.ContainsKey(-1) && _arrowMoving && guideObjectDic.ContainsKey(startIndex))
		{
			arrowStartPosition		= positionWithRowNCol(startRow, startCol);
			movingDestDic.Add(-1, destIndex);
		}
	}

	private void setWillRemovedKey(string _data)
	{
		List<StCoordData> tempList		= Utility.CoordDataListFromString(_data);

		foreach(StCoordData one in tempList)
		{
			int index					= findIndex(one.row, one.col);
			// If a cell is listed twice, the first entry's type is kept.
			if(!willRemoveKeyDic.ContainsKey(index))
			{
				EGuideBlockType blockData	= (EGuideBlockType)one.id;
				ETileType tileType			= tileTypeForDataType(blockData);
				willRemoveKeyDic.Add(index, tileType);
			}
		}
	}

	private void moveSpriteStart()
	{
		movingCount = 0;

		foreach(int startIndex in movingDestDic.Keys)
		{
			int destIndex			= movingDestDic[startIndex];
			GameObject movingObject	= null;
			if(startIndex == -1)
			{
				arrowSprite.alpha		= 1.0f;
				arrowSprite.transform.localPosition = arrowStartPosition;
				movingObject			= arrowSprite.gameObject;
			}
			else
			{
				TutorialGuideObject tg	=  guideObjectDic.ContainsKey(startIndex) ? guideObjectDic[startIndex] : null;
				if(tg != null)
				{
					// The name carries the destination index for movingObjectEnded; the sprite
					// leaves guideObjectDic while in flight.
					tg.name				= destIndex.ToString();
					movingObject		= tg.gameObject;
					guideObjectDic.Remove(startIndex);
				}
			}

			// movingCount counts started tweens; with no moves, movingObjectEnded is never called
			// and the removal step does not run.
			if(movingObject != null)
			{
				++movingCount;

				int moveRow;
				int moveCol;
				findRowNCol(destIndex, out moveRow, out moveCol);

				Vector3 position	= positionWithRowNCol(moveRow, moveCol);
				float distance 		= Vector3.Distance(movingObject.transform.localPosition, position);
				// Duration is proportional to distance: 100 units take 0.8 seconds. NGUI sends
				// movingObjectEnded to this object when the tween ends.
				TweenPosition tp	= TweenPosition.Begin(movingObject, distance * 0.008f, position);
				tp.callWhenFinished	= "movingObjectEnded";
				tp.eventReceiver	= gameObject;
			}
		}
	}

	private void movingObjectEnded(TweenPosition _move)
	{
		GameObject go = _move.cachedTransform.gameObject;
		if(go != null)
		{
			TutorialGuideObject tg	= go.GetComponent<TutorialGuideObject>();
			int destIndex			= -1;
			// Objects without a TutorialGuideObject or with a non-numeric name only decrement the
			// counter.
			if(tg != null && Int32.TryParse(tg.gameObject.name, out destIndex) && destIndex >= 0)
			{
				// A sprite already at the destination is hidden and destroyed so the arriving
				// sprite takes its key.
				if(guideObjectDic.ContainsKey(destIndex))
				{
					TutorialGuideObject destSprite = guideObjectDic[destIndex];
					destSprite.sprite.alpha = 0.0f;
					guideObjectDic.Remove(destIndex);
					Destroy(destSprite.gameObject);					
				}
				guideObjectDic.Add(destIndex, tg);
			}
		}

		--movingCount;
		// Removal effects start only after the last running tween has ended.
		if(movingCount == 0)
		{
			removeSpritesWithEffect();
		}
	}

	private void removeSpritesWithEffect()
	{
		arrowSprite.alpha = 0.0f;

		// Counts, per row, how many Normal tiles have been removed so far in this pass.
		int [] movingAmounts = new int[maxRow];//Sequentially fill the empty space
		for(int i = 0 ; i < maxRow ; ++i)
		{
			movingAmounts[i] = 0;
		}
		
		foreach(int index in willRemoveKeyDic.Keys)
		{
			if(!guideObjectDic.ContainsKey(index))
			{
				continue;
			}

			TutorialGuideObject tg	= guideObjectDic[index];

			//Make effect
			UISprite tempSprite		= NGUITools.AddSprite(gameObject, atlas, "bolck_remove_effect");
			tempSprite.width		= GameManager.Instance.tileWidth;
			tempSprite.height		= GameManager.Instance.tileHeight;
			tempSprite.transform.localPosition = tg.sprite.transform.localPosition;
			tempSprite.depth		= areaSprite.depth + 1;

			Vector3 effectScale		= tempSprite.transform.localScale;
			
			ETileType tileType		= willRemoveKeyDic[index];
			// Special types keep the tile in place but change its sprite under an enlarged effect;
			// Normal tiles are hidden and parked above the grid.
			if(tileType != ETileType.Normal)
			{//Effect needed
				effectScale			*= 1.5f;
				tg.setDatas(tg.color, tileType);
			}
			else
			{//Need remove and slide down
				effectScale			*= 0.4f;

				int row				= -1;
				int col				= -1;
				findRowNCol(index, out row, out col);

				tg.sprite.alpha		= 0.0f;

				// Parked tiles stack upward from column maxCol: with maxCol 6, the first two
				// removed tiles in a row go to columns 6 and 7, and movingMaxCol keeps the
				// highest. Their guideObjectDic key is unchanged, so the next rebuild puts them
				// back by that key.
				int moveDestCol		= maxCol + movingAmounts[row];
				if(moveDestCol > movingMaxCol)
				{
					movingMaxCol		= moveDestCol;
				}
				++movingAmounts[row];

				Vector3 moveDestPosition = positionWithRowNCol(row, moveDestCol);
				tg.transform.localPosition = moveDestPosition;
			}

			effectScale.z			= 1.0f;
			TweenScale ts			= TweenScale.Begin(tempSprite.gameObject, 0.8f, effectScale);
			ts.steeperCurves		= true;
			ts.method				= UITweener.Method.EaseOut;
			ts.callWhenFinished		= "blockEffectEnded";
			ts.eventReceiver		= gameObject;
		}

		// The 0.8-second effect tweens end before the 1.1-second replay; blockEffectEnded destroys
		// each effect sprite.
		Invoke("restartAnimation", 1.1f);
	}

	private void blockEffectEnded(TweenScale _scale)
	{
		Destroy(_scale.cachedTransform.gameObject);
	}

	private void moveDownSprites()
	{
		movingCount = 0;
		// Scans from column 0 up to movingMaxCol, so lower tiles settle before those above. Each
		// tile that can drop is re-keyed at once so later checks see the new layout, and moves at
		// 0.004 seconds per unit.
		for(int i = 0; i <= movingMaxCol; ++i)
		{
			for(int j = 0; j < maxRow; ++j)
			{
				int srcIndex = findIndex(j, i);
				if(!guideObjectDic.ContainsKey(srcIndex))
				{
					continue;
				}	

				int destCol;
				if(findDestination(j, i, out destCol) && destCol != i)
				{//You can move downside
					++movingCount;
					int destIndex					= findIndex(j, destCol);
					TutorialGuideObject tg			= guideObjectDic[srcIndex];
					guideObjectDic.Remove(srcIndex);
					guideObjectDic.Add(destIndex, tg);
					tg.gameObject.name				= destIndex.ToString();

					Vector3 movePosition			= positionWithRowNCol (j, destCol);
					float moveDuration				= Vector3.Distance(tg.transform.localPosition, movePosition) * 0.004f;
					TweenPosition tp				= TweenPosition.Begin(tg.gameObject, moveDuration, movePosition);
					tp.callWhenFinished				= "moveDownEnded";
					tp.eventReceiver				= gameObject;
				}
			}
		}
	}

	/// <summary>
	/// Scans down from _col-1 to 0 and keeps the lowest empty column seen: at column 2 with columns
	/// 0 and 1 empty the result is 0. Returns false for column 0 or when no lower cell is empty.
	/// </summary>
	private bool findDestination(int _row, int _col, out int _destCol)
	{
		_destCol		= -1;
		if(_col <= 0)
		{
			return false;
		}

		int DestCol		= _destCol;
		for(int i = _col - 1; i >= 0; --i)
		{
			int downsideIndex	= findIndex(_row, i);
			if(!guideObjectDic.ContainsKey(downsideIndex))
			{
				DestCol			= i;
			}
		}

		_destCol = DestCol;
		if(DestCol < 0)
		{
			return false;
		}
		return true;
	}

	private void moveDownEnded(TweenPosition _move)
	{
		GameObject destObject = _move.cachedTransform.gameObject;
		if(destObject == null)
		{
			return;
		}

		TutorialGuideObject tg = destObject.GetComponent<TutorialGuideObject>();
		if(tg != null)
		{
			// The name was set to the destination index in moveDownSprites.
			int destIndex = Int32.Parse(destObject.name);
			guideObjectDic[destIndex] = tg;
		}

		--movingCount;
		if(movingCount == 0)
		{
			// Schedules the replay only once every dropping tile has landed.
			Invoke("restartAnimation", 1.2f);
		}
	}

	/// <summary>
	/// Only the first replay brings the OK button back into view. The grid is rebuilt from the same
	/// presetList and movingDestDic, reusing sprites by index, and the moves play again.
	/// </summary>
	private void restartAnimation()
	{
		++animationCount;
		if(animationCount == 1)
		{
			okButton.transform.localPosition += new Vector3(0.0f, 1000.0f, 0.0f);
        }
		makePresetSprites();
		makeRestSprites();
		moveSpriteStart();
	}

	public void okButtonClicked()
	{
		GameObject.Destroy(mDialogueLayer.gameObject);
		tutorialEnd();
	}
	#endregion
}
