/*
 * Runs the board-side game flow: picking random or neighbouring tiles, ending a game, placing
 * mirror targets, applying pickaxe items and keeping a per-cell score board. Most lookups go
 * through tileTable, keyed by makeHashKey(row, col). Endings are chained by Invoke and tween
 * callbacks that name methods by string. A fail runs failTileAnimation, then moveToResult, then
 * tileBoardAnimationEnded. A success runs moveToResult, then endingBoardMoveEnded, then
 * tileBoardAnimationEnded. A single pickaxe runs pickaxeReady, the touch handlers, usePickaxe, the
 * rotate chain and finally activatePickaxe, which calls removeOneTileByItem and
 * afterItemUseAction. Renaming any method named in an Invoke or callWhenFinished string breaks its
 * chain.
 */
using UnityEngine;
using System.Collections.Generic;

using CoconutHide;
using DataStruct;
using JsonData;
using PublicEnum;

public partial class TileManager : MonoBehaviour, IGameManager, IUserDataManager
{
	/// <summary>
	/// Returns a random orthogonal neighbour of _t that has no dwarf and is not a treasure or
	/// mirror tile, or null if none of the four qualifies. With _isOnlyNormal it must be Normal;
	/// otherwise any type ordered before __Item_Start__.
	/// </summary>
	Tile nearRandomTile(Tile _t, bool _isOnlyNormal)
	{
		// 0 == Up / 1 == Right / 2 == Down / 3 == Left
		int randomStartIndex = UnityEngine.Random.Range(0, 4);
		int row = _t.getRow();
		int col = _t.getCol();

		for (int i = 0; i < 4; i++)
		{
			// The same offset table gives the row offset for key k and the column offset for key k
			// + 1. Key 0 gives (-1, 0) up, 1 gives (0, +1) right, 2 gives (+1, 0) down and 3 gives
			// (0, -1) left. Starting at a random key and adding i visits all four directions once,
			// in clockwise order from a random one.
			int nearIndexRow = randomNearIndex(randomStartIndex + i);
			int nearIndexCol = randomNearIndex(randomStartIndex + i + 1);

			// Cells off the board or holes have no entry in tileTable, so they are skipped by the
			// ContainsKey check below.
			string hashKey = makeHashKey(row + nearIndexRow, col + nearIndexCol);

			if (tileTable.ContainsKey(hashKey))
			{
				Tile resultTile = tileTable[hashKey];

				if (resultTile.DwarfID != 0) 
				{
					continue;
				}

				if (resultTile.getTileType() == ETileType.Treasure)
				{
					continue;
				}

				if (resultTile.IsTileMirror)
				{
					continue;
				}

				if (_isOnlyNormal && resultTile.getTileType() == ETileType.Normal)
				{
					return resultTile;
				}
				else if (!_isOnlyNormal && resultTile.getTileType() < ETileType.__Item_Start__)
				{
					return resultTile;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Keys passed in here run from 0 to 7, so the modulo keeps every call inside the four cases.
	/// </summary>
	int randomNearIndex(int _key)
	{
		switch (_key % 4)
		{
			case 0:	return -1;		// 0 : Row -1
			case 1:	return 0;		// 1 : Col +1
			case 2:	return 1;		// 2 : Row +1
			case 3:	return 0;		// 3 : Col -1
		}

		return 0;
	}


	// make random tiles
	public List<Tile> makeRandomTiles(int _count, ETileType _type)
	{
		List<Tile> result = new List<Tile>();

		// A zero count returns an empty list, while a negative count makes randomTiles keep every
		// candidate.
		if (_count == 0)
		{
			return result;
		}

		foreach (Tile tile in tileTable.Values)
		{
			// Invalid, __Bomb_Start__ and __Explosive_Start__ act as category selectors: every
			// tile, bombs that can be shot ignoring ownership, and explosives. Any other type must
			// match exactly.
			if (_type == ETileType.Invalid)
			{
				result.Add(tile);
			}
			else if (_type == ETileType.__Bomb_Start__)
			{
				if (tile.isTileBombCanShoot(false))
				{
					result.Add(tile);
				}
			}
			else if (_type == ETileType.__Explosive_Start__)
			{
				if (tile.isTileExplosive)
				{
					result.Add(tile);
				}
			}
			else if (tile.getTileType() == _type)
			{
				result.Add(tile);
			}
		}

		return randomTiles(result, _count);
	}

	/// <summary>
	/// Trims _origin in place and returns the same list object, so callers must not reuse the input
	/// expecting it unchanged. Example: 10 candidates with _count 3 remove 7 random indices and
	/// leave 3.
	/// </summary>
	List<Tile> randomTiles(List<Tile> _origin, int _count)
	{
		List<Tile> result = _origin;	// whole reference copy : not deep copy

		// A negative _count, or a list no longer than _count, is returned untouched.
		if (_count < 0 || result.Count <= _count)
			return result;

		//  -1 : all tile
		//  0  : invalid -> not possible
		//  1  : more than 1

		int removeCount = result.Count - _count;

		if (removeCount > 0)
		{
			// = DELETE RANDOMLY
			for (int i = 0; i < removeCount; i++)
			{
				// Range's upper bound is exclusive for ints, so the index is always valid for the
				// list as it shrinks.
				int removeIndex = UnityEngine.Random.Range(0, result.Count);
				result.RemoveAt(removeIndex);
			}
		}
		
		return result;
	}


	// return bomb candidate tiles : actually all tiles
	public List<Tile> allBombTiles(bool _ownership)
	{
		// Only tiles passing isTileBombCanShoot(_ownership) are collected. The ownership flag is
		// forwarded unchanged.
		List<Tile> resultTile = new List<Tile>();

		foreach (Tile tile in tileTable.Values)
		{
			// to bomb all tiles, set '_ownership - false'
			if (tile.isTileBombCanShoot(_ownership))
			{
				resultTile.Add(tile);
			}
		}
		
		return resultTile;
	}
	
	List<Tile> allEnemyBombTiles()
	{
		List<Tile> resultTile = new List<Tile>();

		foreach (Tile tile in tileTable.Values)
		{
			// Collects only tiles flagged isOthersBomb.
			if (tile.isOthersBomb)
			{
				resultTile.Add(tile);
			}
		}
		
		return resultTile;
		
	}

	// return precious tiles
	List<Tile> allPreciousTiles(int _count)
	{
		// With too few precious tiles, random Normal tiles pad the list. Example: 2 precious with
		// _count 5 asks for 3 Normal tiles, and the result can stay short if fewer Normal tiles
		// exist. Otherwise the precious list is randomly trimmed to _count.
		List<Tile> allPrecious = allPreciousTiles();
		
		if (allPrecious.Count < _count)
		{
			List<Tile> additionalTiles = makeRandomTiles(_count - allPrecious.Count, ETileType.Normal);
			
			foreach (Tile tile in additionalTiles)
			{
				allPrecious.Add(tile);
			}
			
			return allPrecious;
		}
		
		return randomTiles(allPrecious, _count);
	}
	
	List<Tile> allPreciousTiles()
	{
		List<Tile> resultTile = new List<Tile>();
		
		foreach (Tile tile in tileTable.Values)
		{
			ETileType tileType = tile.getTileType();
			// The money-bag check is an inclusive range, so it relies on every bag type sitting
			// between MoneyBag_50 and MoneyBag_10000 in the enum.
			if (tileType == ETileType.Coin
			|| 	tileType == ETileType.Gem
			|| 	(tileType >= ETileType.MoneyBag_50 && tileType <= ETileType.MoneyBag_10000))
			{
				resultTile.Add(tile);
			}
		}
		
		return resultTile;
	}

	public void continuePopupClosed(bool _isAddMoveCount)
	{
		// Forwards with ETileType.Normal as the bonus type.
		continuePopupClosed(_isAddMoveCount, ETileType.Normal);
	}

	public void continuePopupClosed(bool _isAddMoveCount, ETileType _bonusBombType)
	{
		if (_isAddMoveCount)
		{
			// Accepting the continue resets both statuses so play resumes as an unfinished game.
			GameManager.Instance.gameStatus = EGameStatus.Stopped;
			GameManager.Instance.endingStatus = EGameEndingStatus.NotEnded;

			// A bonus bomb is made only for types strictly between __Bomb_Start__ and
			// VerticalBomb, or strictly between __Explosive_Start__ and __Item_Start__, so this
			// depends on the enum's ordering.
			if ((_bonusBombType > ETileType.__Bomb_Start__ && _bonusBombType < ETileType.VerticalBomb)
			||	(_bonusBombType > ETileType.__Explosive_Start__ && _bonusBombType < ETileType.__Item_Start__))
			{
				makeBombWithAnimation(_bonusBombType);
			}

			GameSceneSound.Instance.playDefaultBGM();
		}
		else
		{
			// Declining the continue starts the fail ending after 1.3 seconds.
			Invoke("failTileAnimation", 1.3f);
		}
	}

	public void endCurrentGame()
	{
		// Only Succeeded_Explosive and Failed start anything here; other ending statuses leave
		// this method without action.
		if (GameManager.Instance.endingStatus == EGameEndingStatus.Succeeded_Explosive)
		{
			Invoke("moveToResult", 0.4f);
		}
		else if (GameManager.Instance.endingStatus == EGameEndingStatus.Failed)
		{
			GameManager.Instance.endTime();

			GameSceneItemUIManager itemManager = FindObjectOfType(typeof(GameSceneItemUIManager)) as GameSceneItemUIManager;

			EGameFailType failType = GameManager.Instance.getGameFailType();

			// The fail animation is scheduled when the failure came from the boss or
			// over-shuffling, or when the item UI's gameOver() returns false. Otherwise nothing is
			// scheduled here.
			if (failType == EGameFailType.BeatenByBoss || failType == EGameFailType.OverShuffled ||
				!itemManager.gameOver())
			{
				Invoke("failTileAnimation", 1.3f);
			}
			
			NotificationCenter.Instance.PostNotification(Message.HideOptionUI);
		}
	}

	void failTileAnimation()
	{
		foreach (Tile tile in tileTable.Values)
		{
			// Every remaining tile plays its animation before the board moves out 1.4 seconds
			// later.
			tile.eachTileAnimation(true, false);
		}
		
		Invoke("moveToResult", 1.4f);
	}

	void moveToResult()
	{
		// remove the remaining tiles : in the call-back, each tiles are removed
		// do not include in the tileTable !
		foreach (Tile tile in removedTileList)
		{
			// Tiles in removedTileList are already outside tileTable, so destroying them here does
			// not disturb the tileTable lookups.
			Destroy(tile.gameObject);
		}
		
		removedTileList.Clear();
		
		// remove the target images
		bGridManager.gameEnd();
		targetManager.cancelSuccessMode();
		clearTreasureDic();

		UITweener	tweenPosition = null;

		Vector2 winSize = Utility.WindowSize;

		// The two endings use different tweens, and each one's callWhenFinished names the next
		// step of its chain.
		if (GameManager.Instance.endingStatus == EGameEndingStatus.Failed)
		{
			// failed ending
			Vector3 destination = new Vector3(winSize.x * 1.1f, 0f, 0f);
			// On a fail the board slides right to 1.1 window widths over 1.3 seconds, past the
			// right edge, then the ending manager starts.
			TweenPosition tp = TweenPosition.Begin(tileBoard, 1.3f, destination);
			tp.method = UITweener.Method.EaseInOut;
			tp.callWhenFinished = "tileBoardAnimationEnded";

			tweenPosition = tp;
		}
		else
		{
			// Succeeded
			Vector3 destination = new Vector3(winSize.x * -0.2f, 0f, 0f);
			// On a success the board first slides left by 0.2 window widths over 0.35 seconds;
			// endingBoardMoveEnded then sends it right.
			TweenPosition tp = TweenPosition.Begin(tileBoard, 0.35f, destination);
			tp.method = UITweener.Method.EaseOut;
			tp.callWhenFinished = "endingBoardMoveEnded";

			tweenPosition = tp;
			// see "endingBoardMoveEnded()"
		}

		if (tweenPosition == null)
		{
			tileBoardAnimationEnded();
		}
		else
		{
			// eventReceiver must be this object, or the callWhenFinished name is not delivered to
			// these methods.
			tweenPosition.eventReceiver = this.gameObject;
		}
	}

	void tileBoardAnimationEnded()
	{
		// Hands control to the GameEndingManager found in the scene once the board has left.
		GameEndingManager endingMgr = FindObjectOfType(typeof(GameEndingManager)) as GameEndingManager;
		endingMgr.endingStart();
	}


	void endingBoardMoveEnded()
	{
		Vector2 winSize = Utility.WindowSize;

		Vector3 destination = new Vector3(winSize.x * 1.1f, 0f, 0f);
		// Second leg of the success ending: 0.8 seconds, easing in with steeper curves, to the
		// same off-screen point the fail ending uses.
		TweenPosition tp = TweenPosition.Begin(tileBoard, 0.8f, destination);
		tp.method = UITweener.Method.EaseIn;
		tp.callWhenFinished = "tileBoardAnimationEnded";
		tp.steeperCurves = true;
		tp.eventReceiver = this.gameObject;
	}
	
	void removeMiscellaneousSprites()
	{
		// remove all portal
		if (null != portalObjectDic)
		{
			// Portal objects are destroyed and the dictionary cleared; basket sprites below only
			// have their game objects destroyed.
			foreach (PortalObject portalObject in portalObjectDic.Values)
			{
				Destroy(portalObject.gameObject);
			}
			
			portalObjectDic.Clear();
		}
		
		// remove all basket tile
		foreach (UISprite sprite in basketSpriteDic.Values)
		{
			Destroy(sprite.gameObject);
		}
		
		// remove all swamp and sand tiles
		swampManager.removeAllSwamp();
	}
	
	void removeTilesWhenFail()
	{
		foreach (Tile tile in tileTable.Values)
		{
			// Tiles are not destroyed here; each one is parked at local (900, 900).
			tile.transform.localPosition = new Vector3(900f, 900f, 0f);
		}
	}

	void playSuccessEffect(bool _playOnScoreMode)
	{
		// endingEffectPlayed latches, so only the first matching call sets it.
		if (endingEffectPlayed)
		{
			return;
		}

		EGameSuccessType firstSuccessType = GameManager.mapData.firstSuccessType;
		bool playEffect = false;

		// The flag is set only when the call's mode matches the map's first goal. A score goal
		// needs _playOnScoreMode true, and any other goal needs it false, as endGame passes it.
		if (firstSuccessType == EGameSuccessType.AchieveScore)
		{
			if (_playOnScoreMode)
			{
				playEffect = true;
			}
		}
		else
		{
			if (!_playOnScoreMode)
			{
				playEffect = true;
			}
		}

		if (playEffect)
		{
			endingEffectPlayed = true;
		}
	}

	public void endGame(int _finalScore, int _finalMoveCount, bool _isSuccess)
	{
		// Events are sent and the ending effect prepared before endingStatus changes, for success
		// and fail alike.
		EventLogManager.SendEvents();

		endingEffectReady(_finalMoveCount);

		if (_isSuccess)
		{
			bossManager.defeated = true;
			playSuccessEffect(false);
			
			GameManager.Instance.endingStatus = EGameEndingStatus.Succeeded_Initial;
		}
		else
		{
			GameManager.Instance.endingStatus = EGameEndingStatus.Failed;
		}

		// When tiles are still moving, the status is not Stopped and this method does not start
		// the ending itself.
		if (GameManager.Instance.gameStatus == EGameStatus.Stopped)
		{
			// call directly when tile moving ends right away
			endingWhenTileMoveEnded();
		}

		CGLog.Normal("END ON TILEMANAGER : " + GameManager.Instance.endingStatus);
	}

	public void goalSucceeded(EGameSuccessType _successType)
	{
		if (_successType != EGameSuccessType.AchieveScore)
		{
			// Only non-score goals on maps with a boss (bossID 0 or more) play the boss ending.
			if (GameManager.mapData.bossID >= 0)
			{
				bossManager.bossEndingAnimation();
			}
		}
	}

	// ## GameManager Interface ##
	public void itemAction(EItemType _type, EItemStatus _status)
	{
		// Stocked needs no action. Ready commits the item through GameManager, and Used runs the
		// board effect through itemUseAction.
		switch(_status)
		{
			case EItemStatus.Stocked:
				break;
			case EItemStatus.Ready:
				UnityEngine.Debug.Log("TileManager.itemAction() - EItemStatus.Ready");
				// wait touch for the using -> ready
				GameManager.Instance.useItem(_type);
				break;
			case EItemStatus.Used:
				UnityEngine.Debug.Log("TileManager.itemAction() - EItemStatus.Used");
				itemUseAction(_type);

				break;
		}
	}

	/// <summary>
	/// This callback and the other empty ones below exist only to satisfy the listener interface;
	/// this class does nothing for those events.
	/// </summary>
	public void levelChanged(int _level)
	{

	}

	public void expChanged(int _curExp, int _maxExp, int _addedExp)
	{

	}

	public void heartChanged(int _heart) 
	{

	}

	public void moneyChanged(int _money)
	{

	}

	public void timeTicked(int _second) 
	{

	}

	public void addScore(int _addedScore, int _currentScore)
	{
	}

	public void addCount(int _addedCount, int _currentCount) 
	{
		// Every move lowers each positive gravityCount by one and stops at zero.
		foreach (Tile eachTile in tileTable.Values) 
		{
			if (eachTile.gravityCount > 0)
			{
				eachTile.gravityCount--;
			}
		}
	}

	public void phaseCountAdded(int _addedPhaseCount, int _currentPhaseCount, ETileType _explosiveType) 
	{
		// The combo achievement is recorded only while the game is unfinished, but the combo
		// animation plays in every case.
		if (GameManager.Instance.endingStatus == EGameEndingStatus.NotEnded)
		{
			AGAchievementManager.sharedManager.setValue(EAchievementType.Combo, _currentPhaseCount);
		}

		comboAnimation(_addedPhaseCount, _currentPhaseCount, _explosiveType);
	}

	public void dwarfCountChanged(int _delta, int _dwarfCount, int _reqDwarfCount)
	{
	}

	public void treasureCountChanged(int _treasureCount) 
	{

	}

	public void bombShootCountChanged(int _delta, int _bombCount)
	{

	}

	public void marbleCountChanged(int _delta, int _marbleCount, int _marbleID)
	{

	}

	public void alienCountChanged(int _delta, int _alienCount)
	{

	}

	public void blockCountChanged(int _delta, int _blockCount)
	{

	}

	public void blockThrown(int _delta, int _thrownBlockCount)
	{

	}

	public void stockMoneyChanged(int _delta, int _stockMoney)
	{

	}

	public void missionCountChanged(int _curTotalMissionCount, int _maxTotalMissionCount, GameMissionChecker _checker)
	{

	}

	public void mirrorCountChanged(int _currentMirrorCount, int _maxMirrorCount)
	{

	}

	void OnDestroy()
	{
		// Unregisters from both singletons so they stop sending messages to this destroyed object.
		tileTable.Clear();
		Destroy(tileBoard.gameObject);

		UserDataManager.Instance.removeMessageReceiver(this);
		GameManager.Instance.removeGameManagerListener(this);
	}

	#region mirrors

	void makeMirrors()
	{
		mirrorPosList = GameManager.mapData.mirrorPositionList;

		if (mirrorPosList != null && mirrorPosList.Count > 0)
		{
			// Starting at -1 makes the first resetMirrors call select index 0.
			currentMirrorIndex = -1;

			findMaxMirrorIndexAndMakeSprite();
			resetMirrors();
		}
	}
	
	void findMaxMirrorIndexAndMakeSprite()
	{
		if (mirrorPosList == null || mirrorPosList.Count <= 0)
			return;

		// Each coordinate becomes a key, so two equal entries in mirrorPosList would make Add
		// throw.
		mirrorSpriteDic = new Dictionary<StCoordData, UISprite>();

		maxMirrorIndex = -1;

		foreach (StCoordData st in mirrorPosList)
		{
			if (st.id > maxMirrorIndex)
			{
				maxMirrorIndex = st.id;
			}

			UISprite sprite = makeMirrorSprite(st.row, st.col);
			// Sprites start hidden; resetMirrors shows only the current targets.
			sprite.alpha = 0f;

			mirrorSpriteDic.Add(st, sprite);
		}
	}

	UISprite makeMirrorSprite(int _row, int _col)
	{
		UISprite mirror = NGUITools.AddSprite(tileBoard, atlas, "mirror_char");
		
		mirror.MakePixelPerfect();

		// resize the mirror sprite
		float scaleFactor = Utility.WindowScaleFactor * 0.7f;
		float mirrorWidth = mirror.width * scaleFactor;
		float mirrorHeight = mirror.height * scaleFactor;
		
		mirror.width = (int)mirrorWidth;
		mirror.height = (int)mirrorHeight;

		mirror.transform.localPosition = Utility.PositionWithRowNCol(_row, _col);
		mirror.depth = 14;

		return mirror;
	}

	public bool breakMirror(Tile _t, bool _withBomb = true)
	{
		if (_t == null)
			return false;

		// Only the current target mirror can break; any other tile returns false before changing
		// counts.
		if (_t.getTileType() != ETileType.Mirror_Target)
			return false;

		GameManager.Instance.storeMirrorCount(1);

		if (_withBomb)
		{
			GameSceneEffectManager effectManager = GameSceneEffectManager.Instance;

			if (effectManager != null)
			{
				effectManager.ShowEffect(effectManager.m4CenterEffect, _t.transform.localPosition, 0);
			}

			// A break by bomb stores count 2 as well as count 1 and shows the centre effect at the
			// tile.
			GameManager.Instance.storeMirrorCount(2);
		}

		// Each break advances to the next target set before the target manager is told.
		resetMirrors();

		return targetManager.getTarget(EGameSuccessType.BreakMirror, _t, 1);
	}

	void resetMirrors()
	{
		// Target selection stops once the game has ended or the map has no mirrors.
		if (GameManager.Instance.endingStatus != EGameEndingStatus.NotEnded)
			return;

		if (mirrorPosList == null || mirrorPosList.Count <= 0)
			return;
		
		currentMirrorIndex++;

		// In sequential mode the index wraps. With maxMirrorIndex 2 it runs 0, 1, 2, 0 and so on.
		if (currentMirrorIndex > maxMirrorIndex)
			currentMirrorIndex = 0;

		int randomMirrorCount = GameManager.mapData.randomMirrorCount;
		List<int> randomTargetIndexList = null;

		if (randomMirrorCount > 0)
		{
			randomTargetIndexList = new List<int>();

			// Random mode draws distinct list indices until randomMirrorCount are found; the loop
			// ends only when that many eligible positions with sprites exist.
			while (randomTargetIndexList.Count < randomMirrorCount)
			{
				int randomIndex = Random.Range(0, mirrorPosList.Count);
				StCoordData element = mirrorPosList[randomIndex];
				UISprite sprite = (mirrorSpriteDic.ContainsKey(element) ? mirrorSpriteDic[element] : null);
				
				if (sprite != null)
				{
					// Hidden mirrors are preferred so shown targets move. Example: with 6
					// positions and a count of 2, only hidden ones qualify. With a count of 4, 8
					// exceeds 6 and any may be picked.
					if (sprite.alpha == 0f || randomMirrorCount * 2 > mirrorPosList.Count)
					{
						if (!randomTargetIndexList.Contains(randomIndex))
						{
							randomTargetIndexList.Add(randomIndex);
						}
					}
				}
			}
		}

		foreach (StCoordData element in mirrorPosList)
		{
			Tile t = getTile(element.row, element.col);

			if (t == null)
				continue;

			UISprite sprite = (mirrorSpriteDic.ContainsKey(element) ? mirrorSpriteDic[element] : null);
			int index = mirrorPosList.IndexOf(element);

			// Selected positions become Mirror_Target tiles with visible sprites, and every other
			// position is disabled with its sprite hidden.
			if ((randomMirrorCount == 0 && element.id == currentMirrorIndex)
			||	(randomMirrorCount > 0 && randomTargetIndexList != null && randomTargetIndexList.Contains(index)))
			{
				t.SetTileType(ETileType.Mirror_Target);

				if (sprite != null)
				{
					sprite.alpha = 1f;
				}
			}
			else
			{
				t.SetTileType(ETileType.Mirror_Disabled);

				if (sprite != null)
				{
					sprite.alpha = 0f;
				}
			}
		}
	}

	void moveMirrorSprite(Vector3 _dest, string _callWhenFinished)
	{
		// Duration scales with distance at 0.0014 seconds per unit, so a 500-unit move takes 0.7
		// seconds.
		float distance = Vector3.Distance(_dest, mirrorSprite.transform.localPosition);
		
		TweenPosition tp = TweenPosition.Begin(mirrorSprite.gameObject, distance * 0.0014f, _dest);
		tp.steeperCurves = true;
		tp.method = UITweener.Method.EaseInOut;
		tp.callWhenFinished = _callWhenFinished;
		tp.eventReceiver = this.gameObject;
	}
	
	void mirrorSpriteMoveEnded(TweenPosition _move)
	{
		GameObject target = _move.cachedTransform.gameObject;
		if (target == null)
		{
			target = mirrorSprite.gameObject;
		}
		
		// The tile under the sprite's final position becomes the target. The RowNCol result is
		// truncated to ints.
		Vector2 rncTarget = Utility.RowNCol(target.transform.localPosition);
		Tile t = getTile((int)rncTarget.x, (int)rncTarget.y);

		if (t != null)
		{
			t.SetTileType(ETileType.Mirror_Target);
		}
	}
	
	void mirrorModeEnded(TweenPosition _move)
	{
		// Falls back to mirrorSprite when the tweened object has no UISprite, then hides it.
		UISprite sprite = _move.cachedTransform.gameObject.GetComponent<UISprite>();
		if (sprite == null)
		{
			sprite = mirrorSprite;
		}
		
		sprite.alpha = 0f;
	}

	#endregion
	
	# region pickaxes

	void pickaxeGameStart()
	{
		// Draws random cells until one holds a removable tile, so the loop needs at least one such
		// tile on the board.
		while (true)
		{
			pickAxeRow = UnityEngine.Random.Range(0, maxRow);
			pickAxeCol = UnityEngine.Random.Range(0, maxCol);
			
			string hashKey = makeHashKey(pickAxeRow, pickAxeCol);

			// make it sure you can use the pickaxe on that position
			if (tileTable.ContainsKey(hashKey)
			&&  tileTable[hashKey].isTileCanBeRemoved)
			{
				break;
			}
		}
		
		float scaleFactor = Utility.WindowScaleFactor;
		
		float customizeFactor = 1.15f;
		
		// The pickaxe sprite is scaled by the window factor times 1.15 and kept inactive until
		// pickaxeAnimation shows it.
		int pickWidth = (int)(pickaxeSprite.width * scaleFactor * customizeFactor);
		int pickHeight = (int)(pickaxeSprite.height * scaleFactor * customizeFactor);
		
		pickaxeSprite.width = pickWidth;
		pickaxeSprite.height = pickHeight;
		
		pickaxeSprite.gameObject.SetActive(false);
	}

	void pickaxeReady(EItemType _type)
	{
		// bombIgnited is cleared for this use; removeOneTileByItem sets it and later steps read
		// it.
		bombIgnited = false;
		
		GameManager.Instance.gameStatus = EGameStatus.TouchItemUsing;

		pickAxeType = _type;
		
		pickaxeAimSprite.alpha = 1f;
		pickaxeAimSprite.transform.localPosition = Utility.PositionWithRowNCol(pickAxeRow, pickAxeCol);
		
		pickaxeNoticeLabel.alpha = 1f;

		string spriteName = string.Empty;
		int width = 1;
		int height = 1;

		switch (_type)
		{
			case EItemType.InGame_RemoveOneArea :
				spriteName = "item_use_pickaxe_aim";
				width = 75;
				height = 80;
				break;

			case EItemType.InGame_RemoveAreas :
				spriteName = "item_use_super_pickaxe";
				width = 178;
				height = 191;
				break;
		}


		// Whatever the switch set, the aim's size is then replaced by the tile size; only the
		// sprite name comes from the item type.
		Vector3 tileSize = GameManager.Instance.GetTileSize();
		width = (int)tileSize.x;
		height = (int)tileSize.y;

		pickaxeAimSprite.spriteName = spriteName;
		pickaxeAimSprite.width = width;
		pickaxeAimSprite.height = height;

		// The slide positions are captured once. The show position is 450 units below where the
		// animation sprite starts.
		if (aniHidePosition == Vector3.zero || aniShowPosition == Vector3.zero)
		{
			aniHidePosition = pickaxeAniSprite.transform.localPosition;
			aniShowPosition = aniHidePosition;
			aniShowPosition.y -= 450f;
		}
	}

	void pickaxeTouchBegan(Vector2 _touchedPos)
	{
		int row, col;
		findTouchRowNCol(_touchedPos, out row, out col);
		
		// The aim moves only when the touched cell changes and that cell holds a removable tile.
		// Otherwise the aim stays put.
		if (row != prevPickAxeRow
			||	col != prevPickAxeCol)
		{
			// prevent to go to the row an column where is disabled
			if (!canRemoveOneTileByItem(row, col))
			{
				return;
			}
			pickAxeRow = row;
			pickAxeCol = col;
			
			Vector3 position = Utility.PositionWithRowNCol(pickAxeRow, pickAxeCol);
			pickaxeAimSprite.transform.localPosition = position;
			
			prevPickAxeRow = pickAxeRow;
			prevPickAxeCol = pickAxeCol;
		}
	}

	void pickaxeTouchMoved(Vector2 _touchedPos)
	{
		pickaxeTouchBegan(_touchedPos);
	}

	void pickaxeTouchEnded(Vector2 _touchedPos)
	{
		pickaxeTouchBegan(_touchedPos);
	}

	void findTouchRowNCol(Vector2 _touchedPos, out int _row, out int _col)
	{
		Vector2 rnc = Utility.RowNCol(new Vector3(_touchedPos.x, _touchedPos.y, 0f));
		_row = (int)rnc.x;
		_col = (int)rnc.y;
	}

	/// <summary>
	/// Single pickaxe use is re-checked and refunded if invalid; the super pickaxe is checked
	/// inside superPickaxeAnimation.
	/// </summary>
	public void usePickaxe()
	{
		CGLog.Normal("USING AT " + pickAxeRow + ", " + pickAxeCol);

		GameManager.Instance.gameStatus = EGameStatus.Stopped;

		if (pickAxeType == EItemType.InGame_RemoveOneArea)
		{
			if (!canRemoveOneTileByItem(pickAxeRow, pickAxeCol))
			{
				cancelRemoveOneItem();
				return;
			}

			pickaxeAnimation();
		}
		else if (pickAxeType == EItemType.InGame_RemoveAreas)
		{
			superPickaxeAnimation();
		}
		
		pickaxeAimSprite.alpha = 0f;
		pickaxeNoticeLabel.alpha = 0f;
	}

	void pickaxeAnimation()
	{
		GameManager.Instance.gameStatus = EGameStatus.ItemAnimating;
		pickaxeSprite.gameObject.SetActive(true);

		// The head starts tilted 20 degrees, offset right by 0.7 sprite widths and up by 16 scaled
		// units from the target cell.
		pickaxeSprite.transform.localRotation =  Quaternion.Euler(new Vector3(0f, 0f, 20f));
		
		float scaleFactor = Utility.WindowScaleFactor;
		Vector3 destination = Utility.PositionWithRowNCol(pickAxeRow, pickAxeCol) 
		+ 	new Vector3(pickaxeSprite.width * 0.7f, 16f * scaleFactor, 0f);
		
		pickaxeSprite.transform.localPosition = destination;
		
		// Timed chain: 0.3 s wait, 0.25 s turn to 0 degrees, 0.2 s wait, 0.7 s swing to 60
		// degrees, effects, then 0.15 s before the tile is removed.
		Invoke("startRotatePickaxe", 0.3f);
	}

	void startRotatePickaxe()
	{
		Quaternion rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
	   	TweenRotation tr = TweenRotation.Begin(pickaxeSprite.gameObject, 0.25f, rotation);
	   	tr.method = UITweener.Method.EaseIn;
		tr.callWhenFinished = "firstRotateEnded";
		tr.eventReceiver = this.gameObject;
	}

	void firstRotateEnded()
	{
		Invoke("rotatePickaxe", 0.2f);
	}
	
	void rotatePickaxe()
	{
		Quaternion rotation = Quaternion.Euler(new Vector3(0f, 0f, 60f));
	   	TweenRotation tr = TweenRotation.Begin(pickaxeSprite.gameObject, 0.7f, rotation);
	   	tr.method = UITweener.Method.EaseIn;
	   	tr.steeperCurves = true;
		tr.callWhenFinished = "pickaxeRotateEnded";
		tr.eventReceiver = this.gameObject;
	}
	
	void pickaxeRotateEnded()
	{
		// effect start
		GameSceneEffectManager effectMgr = GameSceneEffectManager.Instance;
		if (effectMgr != null)
		{
			Vector3 destination = Utility.PositionWithRowNCol(pickAxeRow, pickAxeCol);
			effectMgr.makeEffectObj(effectMgr.objPickaxeUse, destination, effectMgr.gameObject, true);
			effectMgr.ShowEffect(effectMgr.rock, destination, 0);
		}
		// effect end
		
		ImageShaker.Shake(6, 2.6f, 1.4f, 0f);
		
		Invoke("activatePickaxe", 0.15f);
		
		// sound
		SoundManager.playGameSceneSound(EGameSceneSound.ItemPickAxe);
		// sound end
	}
	
	void activatePickaxe()
	{
		// actully remove the tile
		if (canRemoveOneTileByItem(pickAxeRow, pickAxeCol))
		{
			// Removability is checked again at impact; if it now fails, the item is refunded.
			Tile ori = tileTable[makeHashKey(pickAxeRow, pickAxeCol)];
			// A jelly count of 1000 is passed for the single pickaxe, while the super pickaxe
			// passes 1 per tile.
			removeOneTileByItem(ori, 1000);
			popAllScore();
			
			afterItemUseAction(pickAxeType);
			
			// When a bomb was ignited, tiles are not dropped here.
			if (!bombIgnited)
			{
				moveTileDown();
			}
		}
		else
		{
			cancelRemoveOneItem();
		}
		
		pickaxeSprite.gameObject.SetActive(false);
	}
	
	bool canRemoveOneTileByItem(int _row, int _col)
	{
		string key = makeHashKey(_row, _col);
		
		// not tile
		if (!tileTable.ContainsKey(key))
		{
			return false;
		}
		
		// disabled tile
		Tile tile = tileTable[key];
		if (!tile.isTileCanBeRemoved)
		{
			return false;
		}
		
		return true;
	}
	
	bool removeOneTileByItem(Tile _t, int _jellyCount)
	{
		if (_t == null)
			return false;

		ETileType tileType = _t.getTileType();
		
		// Returns false without side effects only when the tile is not removed, has no dwarf, is
		// not Wire and is neither a shootable bomb nor explosive.
		if (!isTileRemoved(_t, EMovingDirection.Neutral)
		&&	_t.DwarfID == 0
		&&	tileType != ETileType.Wire
		&&	!_t.isTileBombCanShoot(true)
		&&	!_t.isTileExplosive)
		{
			return false;
		}
		
		// ignite bomb
		if (igniteOneBomb(_t))
		{
			// bombIgnited stays true for the rest of this item use, so later tiles in a super
			// pickaxe loop skip their own animation.
			bombIgnited = true;
		}
		
		if (targetManager != null)
		{
			// check targetManager - only by normal tile : except bomb ignition
			targetManager.getTarget(EGameSuccessType.AchieveMission, _t, 1);
			
			breakMirror(_t, true);
		}
		
		// check lollipop
		if (_t.decayed)
		{
			bossManager.decayTileRemoved(_t);
		}
		
		mirrorManager.attack(_t, _jellyCount);
		
		timeBombManager.attack(_t, 1);
		
		// remove the tile
		if (bossManager.moveDwarfAway(_t))
		{
			int acquiredScore = GameDataManager.scoreManager.score(EScoreAddType.HitDwarf);
			pushScore(_t, acquiredScore);
		}
		else if (!bombIgnited)
		{
			_t.eachTileAnimation();
			
			if (tileType == ETileType.Wire)
			{
				removeTileAbsolutely(_t, EMovingDirection.Neutral);
			}
		}
		
		return true;
	}

	public void cancelRemoveOneItem()
	{
		// The item is refunded and returned to Stocked only if it was recorded as activated, so a
		// repeated cancel does not refund twice.
		if (activatedItemList.Contains(pickAxeType))
		{
			activatedItemList.Remove(pickAxeType);
			UserDataManager.Instance.restoreItem(pickAxeType);
			GameManager.Instance.setItemTypeNStatus(pickAxeType, EItemStatus.Stocked);
		}

		// return to the origin status
		GameManager.Instance.gameStatus = EGameStatus.Stopped;
		
		GameSceneItemUIManager itemManager = 
			FindObjectOfType(typeof(GameSceneItemUIManager)) as GameSceneItemUIManager;
		
		if (itemManager != null)
		{
			itemManager.refreshItem();
		}
		
		pickaxeAimSprite.alpha = 0f;
		pickaxeNoticeLabel.alpha = 0f;
	}
	
	void superPickaxeAnimation()
	{
		if (superPickaxeTargetTiles == null)
		{
			superPickaxeTargetTiles = new List<Tile>();
			
		}
		else
		{
			superPickaxeTargetTiles.Clear();
		}

		// Gathers the existing tiles in the 3 by 3 block centred on the target; a corner cell
		// yields at most 4.
		for (int col = -1; col <= 1; col++)
		{
			for (int row = -1; row <= 1; row++)
			{
				Tile t = getTile(pickAxeRow + row, pickAxeCol + col);
				
				if (t != null)
				{
					superPickaxeTargetTiles.Add(t);
				}
			}
		}

		if (superPickaxeTargetTiles.Count <= 0)
		{
			cancelRemoveOneItem();
		}
		else
		{
			// The animation sprite slides 0.7 seconds to its show position before tiles are
			// removed.
			TweenPosition tp = TweenPosition.Begin(pickaxeAniSprite.gameObject, 0.7f, aniShowPosition);
			tp.steeperCurves = true;
			tp.method = UITweener.Method.EaseOut;
			tp.eventReceiver = this.gameObject;
			tp.callWhenFinished = "superPickaxeAniEnded";
		}
	}
	
	void superPickaxeAniEnded()
	{
		foreach (Tile t in superPickaxeTargetTiles)
		{
			// Plain tiles are pulled to 100 units below the animation sprite, and every gathered
			// tile is still passed for removal.
			if (t.DwarfID == 0 && !t.isTileBombCanShoot(false) && !t.isTileExplosive)
			{
				Vector3 dest = pickaxeAniSprite.transform.localPosition + new Vector3(0f, -100f, 0f);
				
				TweenPosition tp = TweenPosition.Begin(t.gameObject, 0.45f, dest);
				tp.method = UITweener.Method.EaseIn;
			}
			
			removeOneTileByItem(t, 1);
			
			t.restoreFromTileAnimation();
		}
		
		Invoke("superPickaxeOutAnimation", 0.9f);
	}

	void superPickaxeOutAnimation()
	{
		// Pending per-cell scores are zeroed before tiles drop and the sprite retracts over 0.15
		// seconds.
		popAllScore();
		
		if (!bombIgnited)
		{
			moveTileDown();
		}
		
		TweenPosition tp = TweenPosition.Begin(pickaxeAniSprite.gameObject, 0.15f, aniHidePosition);
		tp.steeperCurves = true;
		tp.method = UITweener.Method.EaseIn;

		afterItemUseAction(pickAxeType);
	}

	#endregion


	# region scoreboard
	
	void readyScoreBoard()
	{
		// Replaces the board, discarding every earlier entry.
		scoreBoard = new Dictionary<string, StScore>();
	}
	
	public int pushScore(Tile _t, int _score)
	{
		// Zero or negative scores are ignored and return 0.
		if (_score <= 0)
		{
			return 0;
		}
		
		string hashKey = makeHashKey(_t.getRow(), _t.getCol());
		
		int resultScore = _score;	// initial total score
		
		// Bombs, explosives and tiles that cannot be matched show their score in Rainbow colour.
		ETileColor tileColor = 
				(_t.isTileBombCanShoot(false) || _t.isTileExplosive || !_t.IsTileCanBeMatched) ? 
				ETileColor.Rainbow : _t.getTileColor();
		
		Vector3 position = Utility.PositionWithRowNCol(_t.getRow(), _t.getCol());
		
		if (scoreBoard.ContainsKey(hashKey))
		{
			// StScore is a reference type, since popAllScore assigns its fields inside a foreach,
			// so edits here update the stored entry. Example: 50 then 30 on one cell returns 80,
			// though the effect shows 30.
			StScore score = scoreBoard[hashKey];
			score.color = tileColor;
			score.number += _score;
			
			resultScore = score.number;		// modify to total score of position
		}
		else
		{
			StScore score = new StScore();
			score.row = _t.getRow();
			score.col = _t.getCol();
			score.color = tileColor;
			score.number = _score;
			
			scoreBoard.Add(hashKey, score);
		}
		
		EffectManager.Instance.playCachedScoreEffect(_score, tileColor, _t.getRow(), _t.getCol());

		// used to get the score achievement
		if (!targetManager.getTarget(EGameSuccessType.OverScore, _t, _score))
		{
			GameManager.Instance.addScore(_score);
		}
		
		return resultScore;
	}
	
	public void scoreEffectEnded(Effect _e)
	{
		EffectText ef = _e as EffectText;
		
		foreach (KeyValuePair<string, StScore> s in scoreBoard)
		{
			// Drops every entry's reference to the finished effect.
			if (s.Value.scoreEffect == ef)
			{
				s.Value.scoreEffect = null;
			}
		}
	}
	
	public bool popAllScore()
	{
		// True when any entry exists, even if every total is already zero; keys are kept and only
		// totals reset.
		bool result = (scoreBoard.Values.Count > 0 ? true : false);
		
		foreach (StScore s in scoreBoard.Values)
		{
			s.number = 0;
		}
		
		return result;
	}

	// return the target score-board as 0
	public int popScore(int _row, int _col)
	{
		string hashKey = makeHashKey(_row, _col);

		// wrong access
		if (!scoreBoard.ContainsKey(hashKey))
		{
			return 0;
		}

		// Returns the cell's running total and resets it, so a second call returns 0.
		StScore board = scoreBoard[hashKey];
		int score = board.number;

		board.number = 0;

		return score;
	}

	#endregion
	
	#region for treasures
	
	void readyTreasureTable()
	{
		// Creates an empty opener table, replacing any earlier one.
		treasureOpenerDic = new Dictionary<string, TileTreasureOpener>();
	}

	#endregion
}
