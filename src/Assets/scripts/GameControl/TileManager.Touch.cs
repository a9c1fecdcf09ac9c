/*
 * Handles touch input on the tile board and resolves matches afterwards. On touch-down, OnPress
 * picks the tile under the finger and does one of three things: it starts pickaxe item use, starts
 * bomb aiming for a shootable tile, or marks the tile for a drag swap. OnDrag then either steers
 * the crosshair within its range or swaps the tile with a neighbour, and touch-up fires or cancels
 * the aim. Update advances the shared timer for each game status: idle hints while Stopped, and
 * moveTileDown once scoringTime passes while Scoring. clearTile scans the board for runs of three
 * or more, turns one tile of each group into a bomb, and scores and animates the removals.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;


public partial class TileManager : MonoBehaviour, IGameManager, IUserDataManager
{
	#region variables

	/// <summary>
	/// Wraps mBonusTurnActivated; OnPress clears it on every touch-down that gets past the
	/// Appearing check.
	/// </summary>
	private bool bonusTurnActivated
	{
		get { return mBonusTurnActivated; }
		set	  { mBonusTurnActivated = value;		}
	}

	#endregion

	#region callbacks from UIEventListener


	private void OnDrag( Vector2 delta)
	{
		if(GameManager.Instance.endingStatus != EGameEndingStatus.NotEnded)
		{
			return;
		}

		// Read before any status check so that the pickaxe and drag branches below also see the
		// current finger position.
		touchedPos = Utility.TouchedPosition();

		if( GameManager.Instance.gameStatus == EGameStatus.Aiming ||
			GameManager.Instance.gameStatus == EGameStatus.Stopped)
		{
			if(touchedTile == null) { return; }
			if(false == touchedTile.isTileCanBeMoveDown) { return; }
		}

		if( GameManager.Instance.gameStatus == EGameStatus.Aiming)
		{
			Vector3 tileLocalPos = touchedTile.transform.localPosition;

			// x and y are the offset from the finger to the tile, shifted by upperHeight, so
			// tileLocalPos minus this offset puts the crosshair upperHeight above the finger in
			// board space.
			float x				= tileLocalPos.x - touchedPos.x;
			float y				= tileLocalPos.y - touchedPos.y - cHair.upperHeight;

			// Clamps the crosshair to a circle around the tile; with range 100 and offset
			// (120,160), the distance is 200, so the offset scales to (60,80).
			float diffDistance	= Mathf.Sqrt( x * x + y * y);

			float crosshairMoveRange = cHair.range;
			if( activatedItemList.Contains( EItemType.InGame_AddRange))
			{
				// The AddRange item widens the circle so far that the clamp effectively never
				// applies.
				crosshairMoveRange = 10000.0f;
			}

			if(diffDistance > crosshairMoveRange)
			{
				x = x * crosshairMoveRange / diffDistance;
				y = y * crosshairMoveRange / diffDistance;
			}

			Vector3 hairLocalPos = new Vector3( x, y, 0.0f);
			cHair.crosshairDragged( tileLocalPos - hairLocalPos);


			Vector2 hairTile = Utility.RowNCol( tileLocalPos - hairLocalPos);
		
			int row = (int)hairTile.x;
			int col = (int)hairTile.y;

			// This is measured from the touched tile to the centre of the aimed cell, not to the
			// crosshair, so a clamped crosshair can still sit over a cell whose centre is out of
			// range and is then ignored.
			float dist = Vector3.Distance( tileLocalPos, Utility.PositionWithRowNCol( row, col));
			
			// Reacts only when the aimed cell changes, so drag events that stay inside one cell
			// leave the target alone.
			if( aimRow != row || aimCol != col)
			{
				if( dist <= crosshairMoveRange)
				{
					timer = 0.0f;
					String hashKey = makeHashKey( aimRow, aimCol);
					Tile tileBeforeAiming = null;
					if(tileTable.ContainsKey( hashKey))
					{
						tileBeforeAiming = tileTable[ hashKey];
					}
					
					// The old target is unchecked before aimRow/aimCol move; the tile passed is
					// null when the old cell is empty.
					TileAimingAction( tileBeforeAiming, touchedTile, ETileActionType.Uncheck);
					
					aimRow = row;
					aimCol = col;

					hashKey = makeHashKey( row, col);
					Tile tileAfterAiming = null;
					if(tileTable.ContainsKey( hashKey))
					{
						tileAfterAiming = tileTable[ hashKey];
					}
					
					if( tileAfterAiming != null)
					{
						// Aiming back at the bomb's own cell clears the target instead of checking
						// it.
						if( tileAfterAiming.getRow() != touchedTile.getRow() ||
							tileAfterAiming.getCol() != touchedTile.getCol())
						{
							// Cells covered by a swamp cannot be targeted.
							if(swampManager.isSwampExist( tileAfterAiming.getRow(), tileAfterAiming.getCol()) == false)
							{
								// While a tutorial names a target tile, only that tile can be
								// checked.
								if( (null == tutorialManager.targetTile) || (tileAfterAiming == tutorialManager.targetTile) )
								{
									TileAimingAction( tileAfterAiming, touchedTile, ETileActionType.Check);
									touchedObject.setTouched( row, col);
									
									cHair.crosshairTargetChanged( tileAfterAiming);
								}
								else
								{
									touchedObject.setTouchedOff();
									
									cHair.crosshairTargetChanged( null);
								}
							}
							else
							{
								touchedObject.setTouchedOff();

								cHair.crosshairTargetChanged( null);
							}
						}
						else
						{
							touchedObject.setTouchedOff();

							cHair.crosshairTargetChanged( null);
						}
					}
					else
					{
						touchedObject.setTouchedOff();

						cHair.crosshairTargetChanged( null);
					}
				}
			}
		}
		else if (GameManager.Instance.gameStatus == EGameStatus.TouchItemUsing)
		{
			pickaxeTouchMoved( touchedPos);
		}
		else if( GameManager.Instance.gameStatus == EGameStatus.Stopped)
		{
			// Tiles that are shootable bombs started aiming on press, so only other tiles reach
			// the swap logic here.
			if( touchedTile != null && false == touchedTile.isTileBombCanShoot( true))
			{
				TimeManager.sharedManager.setDragTime(EDragTimeType.NormalDrag);
				
				// The delta is measured from positionStarted, set on touch-down, and not from the
				// per-event delta argument.
				float yy = touchedPos.y - positionStarted.y;
				float xx = touchedPos.x - positionStarted.x;
				
				if( moveTileByDrag( xx, yy))
				{
					printTileStatus( "switched");
				}
			}
		}
	}

	
	/// <summary>
	/// Hides the crosshair and restores the touched tile's full alpha.
	/// </summary>
	private void crosshairMoveUpCanceled()
	{	
		cHair.setCrosshairType(ECrosshairType.Disabled);
		
		if( touchedTile != null)
		{
			touchedTile.tileAlpha = 1.0f;
		}
	}
	
	
	/// <summary>
	/// A swap needs a drag beyond 35% of a tile on either axis, and the larger axis picks the
	/// direction; with an 80-wide tile the limit is 28, so a delta of (30,-10) gives xDirection 1
	/// and yDirection 0. Returns true only when both tiles were moved and the status became Moving.
	/// </summary>
	bool moveTileByDrag( float _xDelta, float _yDelta)
	{
		if( touchedTile == null)
		{
			return false;
		}

		Vector3 tileSize = GameManager.Instance.GetTileSize();
		
		float xLimit = tileSize.x * 0.35f;
		float yLimit = tileSize.y * 0.35f;
		
		if( Mathf.Abs( _xDelta) > xLimit || Mathf.Abs( _yDelta) > yLimit)
		{
			if( Mathf.Abs( _xDelta) > Mathf.Abs( _yDelta))
			{
				// The delta cannot be zero here, because it exceeds the other axis and at least
				// one axis exceeds its limit, so this yields exactly +1 or -1.
				xDirection	= (int)( _xDelta / Mathf.Abs( _xDelta));
				yDirection	= 0;
			}
			else
			{
				xDirection	= 0;
				yDirection	= (int)( _yDelta / Mathf.Abs( _yDelta));
			}
		}
		else
		{
			return false;
		}
		
		// swapTile adds xDirection to the row index and yDirection to the column index; an empty
		// or off-board neighbour gives null.
		willSwitchedTile = swapTile( touchedTile, xDirection, yDirection);

		if(willSwitchedTile != null)
		{
			if(willSwitchedTile.isTileCanBeMoveDown && touchedTile.isTileCanBeMoveDown)
			{
				if(tutorialWillAllowDrag(touchedTile, willSwitchedTile))
				{
					// Both previous positions are saved before either tile moves, then the tiles
					// move in opposite directions.
					touchedTile.saveTilePrevPosition();
					willSwitchedTile.saveTilePrevPosition();

					moveTile( touchedTile, xDirection, yDirection, true, true);
					moveTile( willSwitchedTile, xDirection * -1, yDirection * -1, true, true);

					// Moving takes later drags out of the Stopped branch and makes Update track
					// the drag marker.
					GameManager.Instance.gameStatus = EGameStatus.Moving;
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// With no tutorial, or no held/target pair, any swap is allowed; otherwise only a swap between
	/// exactly that pair is allowed, in either order.
	/// </summary>
	private bool tutorialWillAllowDrag(Tile _touched, Tile _switched)
	{
		if(tutorialManager == null) { return true; }

		// tutorial talk - tile moving
		if( null == tutorialManager.holdedTile || null == tutorialManager.targetTile)
		{
			return true;
		}
		
		if(tutorialManager.holdedTile == _touched && tutorialManager.targetTile == _switched) 	{ return true; }
		if(tutorialManager.holdedTile == _switched && tutorialManager.targetTile == _touched) 	{ return true; }
		
		return false;
	}

	/// <summary>
	/// Returns the tile offset by the given row and column step from _target, or null when _target
	/// is null or no tile is stored at that key.
	/// </summary>
	Tile swapTile( Tile _target, int _xDirection, int _yDirection)
	{
		if( _target == null)
		{
			return null;
		}

		String hashKeyWillSwitch = makeHashKey( _target.getRow() + _xDirection, _target.getCol() + _yDirection);

		if( false == tileTable.ContainsKey( hashKeyWillSwitch))
		{
			return null;
		}
		
		return tileTable[ hashKeyWillSwitch];
	}


	/// <summary>
	/// Touch-down selects a tile and chooses the interaction; touch-up ends it according to the
	/// current game status.
	/// </summary>
	private void OnPress( bool isDown)
	{
		touchedPos = Utility.TouchedPosition();

		if( isDown)
		{
			// A touch during the opening is used up to skip it; with no ending manager in the
			// scene, the status jumps straight to Stopped.
			if(GameManager.Instance.gameStatus == EGameStatus.Appearing)
			{
				GameEndingManager endingManager = FindObjectOfType( typeof( GameEndingManager) ) as GameEndingManager;
				if(endingManager != null)
				{
					endingManager.openingSkip();
				}
				else
				{
					GameManager.Instance.gameStatus = EGameStatus.Stopped;
				}
				return;
			}

			bonusTurnActivated = false;

			// Only Stopped and TouchItemUsing accept a new touch, and only while the game has not
			// ended and aliens still exist.
			if( GameManager.Instance.gameStatus != EGameStatus.Stopped && GameManager.Instance.gameStatus != EGameStatus.TouchItemUsing)
			{
				return;
			}
			
			if(GameManager.Instance.endingStatus != EGameEndingStatus.NotEnded)
			{
				return;
			}
			
			if( GameManager.Instance.allAlienStatus == EAlienStatus.NotExist)
			{
				return;
			}
			
			positionStarted = touchedPos;
		
			Vector2 touchedRowNCol = Utility.RowNCol( touchedPos);
			aimRow = (int)touchedRowNCol.x;
			aimCol = (int)touchedRowNCol.y;
			
			// A touch on the far edge can map to index maxRow or maxCol, so it is pulled back onto
			// the last row or column.
			if( aimRow == maxRow) { aimRow = maxRow - 1; }
			if( aimCol == maxCol) { aimCol = maxCol - 1; }
			
			String hashKey = makeHashKey( aimRow, aimCol);
			if(false == tileTable.ContainsKey( hashKey))
			{
				return;
			}
			
			touchedTile = tileTable[ hashKey];
			
			// Item use takes priority; otherwise a shootable bomb starts aiming, and any other
			// tile only shows the touch marker for a later drag.
			if(GameManager.Instance.gameStatus == EGameStatus.TouchItemUsing) 
			{
				pickaxeTouchBegan( touchedPos);
			}
			else if( touchedTile.isTileBombCanShoot( true))
			{
				tileAimingStart();
			}
			else if( touchedTile != null)
			{
				touchedObject.setTouched( aimRow, aimCol);
			}
		}
		else
		{
			// Release hides the combo label and the touch marker before ending whatever
			// interaction the status shows.
			uiManager.comboLabel.alpha = 0.0f;
			
			touchedObject.setTouchedOff();

			if( GameManager.Instance.gameStatus == EGameStatus.TouchItemUsing) 
			{
				pickaxeTouchEnded( touchedPos);
				touchedTile = null;
			}
			else if( GameManager.Instance.gameStatus == EGameStatus.Aiming)
			{
				float lastReadyTime = UserDataManager.Instance.aimReadyTime;

				aimObject.aimEnd();
						
				Tile tileWillBeRemoved = null;
				
				String hashKey = makeHashKey( aimRow, aimCol);
				
				if(tileTable.ContainsKey( hashKey))
				{
					tileWillBeRemoved = tileTable[ hashKey];
				}
				
				// A shot fires only at an existing tile that is not the bomb itself, is not under
				// a swamp, and matches any tutorial target.
				if( tileWillBeRemoved != null && tileWillBeRemoved != touchedTile && !swampManager.isSwampExist( tileWillBeRemoved.getRow(), tileWillBeRemoved.getCol()))
				{
					if( null == tutorialManager.targetTile || tileWillBeRemoved == tutorialManager.targetTile)
					{
						// Order of effects: notify the tutorial, start a new phase, count the bomb
						// and the move, clear the aimed flags, then run the Remove action and hide
						// the crosshair.
						tutorialManager.bombShooted();

						GameManager.Instance.startPhase();
						GameManager.Instance.addBombCount();
						GameManager.Instance.stockMoveCount();
						
						resetIsAimed();
						
						TileAimingAction( tileWillBeRemoved, touchedTile, ETileActionType.Remove);
						
						cHair.setCrosshairType(ECrosshairType.Disabled);
					}
					else
					{
						EUserMissedType cannotAimReason = EUserMissedType.NotMissed;

						// In every non-firing case the pending check is undone and the board
						// returns to Stopped with full alpha.
						TileAimingAction( tileWillBeRemoved, touchedTile, ETileActionType.Uncheck);
						tileAimingEnd(cannotAimReason);
					}
				}
				else
				{
					EUserMissedType cannotAimReason = EUserMissedType.NotMissed;
					
					TileAimingAction( tileWillBeRemoved, touchedTile, ETileActionType.Uncheck);
					tileAimingEnd(cannotAimReason);
				}
			}
			else if( GameManager.Instance.gameStatus == EGameStatus.ReadyAiming)
			{
				// Releasing before aiming was ready ends the aim with NotReadyAiming and drops the
				// touched tile.
				tileAimingEnd( EUserMissedType.NotReadyAiming);
				
				touchedTile = null;
			}
		}
	}

	#endregion


	/// <summary>
	/// Dims every tile and shadow to half alpha and shows aim markers on removable tiles inside a
	/// 5x5 square around the bomb minus its four corners; offset (2,1) sums to 3 and is shown,
	/// while (2,2) sums to 4 and is not.
	/// </summary>
	private void tileAimingStart()
	{
		aimObject.aimStart( touchedTile.getRow(), touchedTile.getCol());

		foreach (Tile tile in tileTable.Values)
		{
			tile.tileAlpha = 0.5f;
			
			UISprite shadowSprite = mirrorManager.shadowSprite( tile.getRow(), tile.getCol());
			if( shadowSprite != null)
			{
				shadowSprite.alpha = 0.5f;
			}

			int deltaRow = Mathf.Abs( touchedTile.getRow() - tile.getRow());
			int deltaCol = Mathf.Abs( touchedTile.getCol() - tile.getCol());
			
			if(deltaRow <= 2 && deltaCol <= 2 && deltaRow + deltaCol <= 3 && tile.isTileCanBeRemoved)
			{
				aimObject.setVisible( tile.getRow(), tile.getCol(), true);
			}
		}
		
		timer = 0.0f;
		
		randomTileForM5Match = null;
		
		Vector3 tileLocalPos = touchedTile.transform.localPosition;
		cHair.transform.localPosition = tileLocalPos;

		cHair.setCrosshairType(ECrosshairType.Bomb, touchedTile);
		
		tileAnimationMaker.aimingStartAction( cHair.transform.localPosition, touchedTile);

		this.startAiming( touchedTile, true);
		
		// The status must be Aiming before the zero-delta OnDrag call, so that call takes the
		// Aiming branch and places the crosshair at once.
		GameManager.Instance.gameStatus = EGameStatus.Aiming;
		
		OnDrag( Vector2.zero);
	}
	
	/// <summary>
	/// Reverses tileAimingStart: hides the aim and crosshair, sets Stopped, restores full alpha on
	/// tiles and shadows, and restarts the idle timer.
	/// </summary>
	void tileAimingEnd( EUserMissedType _type)
	{		
		aimObject.aimEnd();
		
		cHair.setCrosshairType(ECrosshairType.Disabled);
		
		GameManager.Instance.gameStatus = EGameStatus.Stopped;

		foreach (Tile tile in tileTable.Values)
		{
			tile.tileAlpha = 1.0f;
			
			UISprite shadowSprite = mirrorManager.shadowSprite( tile.getRow(), tile.getCol());
			if( shadowSprite != null)
			{
				shadowSprite.alpha = 1.0f;
			}
		}
		
		timer = 0.0f;
	}


	#region control things

	void Update()
	{
		EGameStatus status = GameManager.Instance.gameStatus;

		// The GameManager clock only advances when no tutorial exists, or when one is completed or
		// processing.
		if(tutorialManager.tutorialStatus == ETutorialStatus.NotExist ||
			tutorialManager.tutorialStatus == ETutorialStatus.Completed || 
			tutorialManager.tutorialStatus == ETutorialStatus.Processing)
		{
			GameManager.Instance.update( Time.deltaTime);
		}
			
		if( status == EGameStatus.Stopped)
		{
			if( GameManager.Instance.endingStatus == EGameEndingStatus.NotEnded)
			{
				timer += Time.deltaTime;
				// After 2.7 idle seconds, except on map index 1, hint effects appear; the timer
				// then resets, so hints repeat every 2.7 seconds while nothing happens.
				if( timer > 2.7f && GameManager.mapData.getIndex() != 1)
				{
					List<Tile> hintTiles = tilesCanBeMatched(true);
					if( hintTiles != null && hintTiles.Count > 0)
					{
						foreach( Tile tile in hintTiles)
						{
							// When the hint list has more than one tile, its first tile gets no
							// effect.
							if( hintTiles.IndexOf( tile) == 0 && hintTiles.Count > 1)
								continue;
							effectMgr.ShowEffect( effectMgr.hintEffect, tile.transform.localPosition, 0);
						}	
					}
	
					timer = 0;
				}
			}

		}
		else if( status == EGameStatus.Moving)
		{
			resetBlackDensity();
			
			if(touchedTile != null)
			{
				touchedObject.setDragged( touchedTile.transform.localPosition);
			}
		}
		else if( status == EGameStatus.Scoring)
		{
			timer += Time.deltaTime;
			// scoringTime is chosen in clearTile, so the board waits longer when a bomb was
			// created.
			if( timer > scoringTime)  // waiting for all merging tile animation
			{
				timer = 0.0f;

				// Restores the 0.8 alpha that clearTile applies when it makes a bomb, before the
				// tiles fall.
				foreach (Tile tile in tileTable.Values)
				{
					tile.tileAlpha = 1.0f;
				}
				
				moveTileDown();
			}
		}
		else if( status == EGameStatus.Adjusting || status == EGameStatus.Starting)
		{
			resetBlackDensity();
		}
	}

	
	#endregion
	
	#region handling tile position

	/// <summary>
	/// Returns the first decayed tile in the list, or null when none is decayed or the list is
	/// empty.
	/// </summary>
	public static Tile getDecayedTile( List<Tile> _tiles )
	{
		Tile decayedTile = null;
		foreach( Tile tile in _tiles)
		{
			if( tile.decayed)
			{
				decayedTile = tile;
				break;
			}
		}
		return decayedTile;
	}

	/// <summary>
	/// Runs two passes over every cell. The Horizontal pass walks down each column (row = i %
	/// maxRow), so with maxRow 3 it visits (0,0),(1,0),(2,0),(0,1). The Vertical pass walks along
	/// each row. Same-colour runs become TileMatchMaker groups, which are then scored and animated.
	/// Returns the number of groups.
	/// </summary>
	int clearTile()
	{
		tileMatchMakerList.Clear();
		List<Tile> matchableTileList = null;
		
		int countToMatch	= maxCol * maxRow;
		
		for( EMovingDirection dir = EMovingDirection.Horizontal ; dir < EMovingDirection.Both; dir++)
		{
			Tile prevTile = null;
			
			int		prev = 0;
			
			for( int i = 0 ; i < countToMatch ; i++)
			{
				int row = 0; 
				int col = 0;
				
				if( dir == EMovingDirection.Horizontal)
				{
					row = i % maxRow;
					col = i / maxRow;
				}
				else if( dir == EMovingDirection.Vertical)
				{
					row = i / maxCol;
					col = i % maxCol;
				}
				
				if( dir == EMovingDirection.Horizontal) {
					// When the scan moves to a new column or row, the pending run is flushed so
					// that a run never spans two lines.
					if( prev != col) {
						setTileListStatus( matchableTileList, dir);
					}
				}
				else if( dir == EMovingDirection.Vertical)
				{
					if( prev != row) {
						setTileListStatus( matchableTileList, dir);
					}
				}
				
				Tile currTile = null;
				String hashKey = makeHashKey( row, col);
				if(tileTable.ContainsKey( hashKey))
				{
					currTile = tileTable[ hashKey];
				}
				
				// Until a matchable tile is seen, no run list exists and cells are skipped.
				if( matchableTileList == null)
				{
					if( oneTileCanMatch(currTile, dir))
					{
						matchableTileList 	= new List<Tile>();
						prevTile 			= currTile;
					}
					else
					{
						continue;
					}
				}
	
				// A colour break or a gap flushes the run; setTileListStatus clears the list, so
				// the current tile starts a new run in the same list.
				if(!bothTileCanMatch( prevTile, currTile, dir))
				{
					setTileListStatus( matchableTileList, dir);
				}
					
				if( oneTileCanMatch(currTile, dir))
				{
					matchableTileList.Add( currTile);
					// The last cell is last in both scan orders, so a run that reaches it is
					// flushed here.
					if( row == maxRow - 1 && col == maxCol-1)
					{
						setTileListStatus( matchableTileList, dir);
					}
				}
				
				prevTile = currTile;

				if( dir == EMovingDirection.Horizontal) {
					prev 		= col;
				}
				else if( dir == EMovingDirection.Vertical)
				{
					prev 		= row;
				}
			}
		}

		// Starts from the normal wait and switches to bombMakeScoringTime once any group creates a
		// bomb.
		scoringTime = normalScoringTime; // show tile animation.
		bool bombMade = false;
		foreach (TileMatchMaker tileMatchMaker in tileMatchMakerList)
		{	
			// Groups that contain a decayed tile never create a bomb.
			Tile decayedTile = getDecayedTile( tileMatchMaker.mergeTiles );
			if( decayedTile != null)
			{
			}
			else
			{
				ETileType bombType = tileMatchMaker.bombType;
				// Only types strictly between Bomb_Invalid and Bomb_L4 in enum order convert the
				// chosen tile.
				if( bombType > ETileType.Bomb_Invalid && bombType < ETileType.Bomb_L4 )
				{
					Tile changingTile = tileMatchMaker.bombTile;
					GameManager.Instance.checkCanAchieveMission( changingTile);
					// The old type is saved before the change, and the new bomb is protected from
					// this clear.
					changingTile.saveTileType();
					changingTile.SetTileType( tileMatchMaker.bombType );
					
					tileMatchMaker.bombTile.isProtected = true;
					if( ProcessSaveManager.sharedManager.addTipShowQueue(changingTile))
					{
						CGLog.Normal("TIP QUEUE ADDED");
					}
					bombMade = true;
					
					scoringTime = bombMakeScoringTime;
				}
			}
		}


		int tileAttackCount = 0;
		// Dims the whole board to 0.8 while a bomb forms; Update restores full alpha when scoring
		// ends.
		if( bombMade)
		{
			foreach (Tile tile in tileTable.Values)
			{
				tile.tileAlpha = 0.8f;
			}
		}
		
		foreach (TileMatchMaker tileMatchMaker in tileMatchMakerList)
		{
			ETileType toBeType = tileMatchMaker.bombTile.getTileType();
			EScoreAddType toAdd	= Utility.scoreTypeWithTileType(toBeType);

			Tile decayedTile = getDecayedTile( tileMatchMaker.mergeTiles );
			// A decayed group ends the phase, marks its tiles for animation, removes them through
			// a Remove action from the decayed tile, and shortens the scoring wait to 0.1.
			if( decayedTile != null)
			{
				GameManager.Instance.endPhase();
				foreach( Tile tileMerged in tileMatchMaker.mergeTiles)
				{
					if(false == animationTileDic.ContainsKey(tileMerged))
					{
						animationTileDic.Add( tileMerged, 0);
					}
				}

				TileAimingAction( decayedTile, decayedTile, ETileActionType.Remove);
				scoringTime = 0.1f;
			}
			else
			{
				// Combo multiplier: a base score of 30 at phaseCount 2 gives 30 * 3 = 90.
				int multipliedScore = ( GameDataManager.scoreManager.score( toAdd) * (GameManager.Instance.phaseCount + 1) );
				pushScore( tileMatchMaker.bombTile, multipliedScore);

				bool isMatchedTileExist = false;
				bool animationFlag = false;
				
				foreach (Tile tile in tileMatchMaker.mergeTiles)
				{
					bool tileWillBeRemoved = isTileRemoved(tile, tileMatchMaker.direction);

					// Once the group's bomb tile is shootable, this flag stays true for the rest
					// of the group's tiles.
					if( tileMatchMaker.bombTile != null && tileMatchMaker.bombTile.isTileBombCanShoot(false))
					{
						isMatchedTileExist = true;
					}

					if( isMatchedTileExist && bombMade)
					{
						tile.tileAlpha = 1.0f;
					}
					
					if( tileWillBeRemoved)
					{
						// if tile can move other tile animation.
						if( false == isMatchedTileExist)
						{
							tile.eachTileAnimation( decayedTile, true);
							
							Action<Vector3> function = tileRemovingAnimation;
							
							this.Invoke(function.Method.Name, tile.transform.localPosition, scoringTime * 0.65f );
						}

						++tileAttackCount;
					}

					if( !decayedTile)
					{
						// Neighbours of each merged tile are hit, and each removed tile counts
						// toward the mission target.
						removeNearTile( tile);

						if( tileWillBeRemoved)
						{
							targetManager.getTarget( EGameSuccessType.AchieveMission, tile, 1);
						}
					}

					
					// if get new bomb.
					if(tileStatus(tile.getRow(), tile.getCol()) > ETileStatus.Normal && isMatchedTileExist)
					{
						// Tiles pulled into a new bomb slide toward it over 90% of scoringTime;
						// animationFlag limits bombMakeAnimation to once per group.
						TweenPosition pos = TweenPosition.Begin( tile.gameObject, scoringTime * 0.9f, tileMatchMaker.bombTile.transform.localPosition);
						pos.method = UITweener.Method.EaseIn;

						tileRemovingAnimation( tile.transform.localPosition);

						if( animationFlag == false)
						{
							animationFlag = true;


							bombMakeAnimation(tileMatchMaker.bombTile);
						}
					}	
					
					if( tileWillBeRemoved || tile.isTileBombCanShoot(false)) 
					{
						// Mirrors and time bombs on removed or shootable tiles take one hit each.
						mirrorManager.attack( tile, 1);
						timeBombManager.attack( tile, 1);
					}
				}
				
				if( isMatchedTileExist)
				{
					// The creation sound depends on the bomb type; other types use the generic
					// bomb sound.
					if( tileMatchMaker.bombTile.getTileType() == ETileType.Bomb_M4)
					{
						sound.playSound(EGameSceneSound.CreateM4);
					}
					else if( tileMatchMaker.bombTile.getTileType() == ETileType.Bomb_M5)
					{
						sound.playSound(EGameSceneSound.CreateM5);
					}
					else if( tileMatchMaker.bombTile.getTileType() == ETileType.Bomb_M6)
					{
						sound.playSound(EGameSceneSound.CreateM6);
					}
					else
					{
						sound.playSound(EGameSceneSound.CreateBomb);
					}
				}
			}
		}

		// The combo of same color tile.
		if( tileMatchMakerList.Count > 0 )
		{
			// The phase count rises at most once per call, and the match sound below uses the new
			// value.
			GameManager.Instance.addPhase();
		}

		if( tileMatchMakerList.Count > 0)
		{
			int phaseCount = GameManager.Instance.phaseCount;
			
			GameSceneSound sound = NGUITools.FindInParents<GameSceneSound>(gameObject);
			sound.playBlockMatchSound( phaseCount );
		}

		// play score text animation
		popAllScore();

		// Zero means the board had no run of three.
		return tileMatchMakerList.Count;
	}

	void tileRemovingAnimation(Vector3 position)
	{
		effectMgr.ShowEffect( effectMgr.m3Effect, position, 0);
	}

	private void bombMakeAnimation(Tile _bomb)
	{
		// Overlays a copy of the bomb's sprite 20 depths above it and grows it to 140% in half of
		// scoringTime; an 80x80 tile grows to 112x112. bombMakeAnimationEnded is then called on
		// this object.
		UISprite spr = NGUITools.AddSprite(tileBoard, atlas, _bomb.src);
		spr.width = GameManager.Instance.tileWidth;
		spr.height = GameManager.Instance.tileHeight;
		spr.transform.localPosition = _bomb.transform.localPosition;
		spr.depth = _bomb.tSprite.depth + 20;
		
		int width = (int)(spr.width * 1.4f);
		int height = (int)(spr.height * 1.4f);

		TweenSize ts = TweenSize.Begin(spr, scoringTime*0.5f, width, height); 
		ts.method = UITweener.Method.EaseOut;
		ts.callWhenFinished = "bombMakeAnimationEnded";
		ts.eventReceiver = gameObject;

		if(_bomb.getTileType() == ETileType.Bomb_M4)
		{
			effectMgr.ShowEffect( effectMgr.m4MakeEffect ,_bomb.transform.localPosition, 0);
		}
		else if( _bomb.getTileType() == ETileType.Bomb_M5)
		{
			effectMgr.makeEffectObj( effectMgr.objM5MakeEffect, _bomb.transform.localPosition, effectMgr.gameObject, true);
		}
		else if( _bomb.getTileType() == ETileType.Bomb_M6)
		{
			effectMgr.makeEffectObj(effectMgr.objM6MakeEffect, _bomb.transform.localPosition, effectMgr.gameObject, true);
		}
		else if( _bomb.getTileType() == ETileType.Bomb_Clear)
		{
			effectMgr.makeEffectObj( effectMgr.objNuclearMakeEffect, _bomb.transform.localPosition, effectMgr.gameObject, true);
		}

	}

	void bombMakeAnimationEnded( TweenSize _bigger)
	{
		// The enlarged overlay sprite is destroyed 0.35 seconds after its grow tween finishes.
		this.Invoke("destroyBombAnimationSprite", _bigger.cachedWidget.gameObject, 0.35f );
	}

	void destroyBombAnimationSprite( GameObject _g)
	{
		Destroy(_g);
	}
	
	/// <summary>
	/// Runs shorter than three are discarded. A run that shares any tile with an existing group
	/// merges into it, as in L or T shapes; otherwise it forms a new group with its own bomb tile
	/// and type. The list is always cleared so the scan can reuse it.
	/// </summary>
	private void setTileListStatus( List<Tile> matchableBlockList, EMovingDirection _d)
	{
		if( matchableBlockList == null || matchableBlockList.Count <= 0)
		{
			return;
		}

		if( matchableBlockList.Count >= 3 )
		{
			TileMatchMaker matcher = null;
			if( tileMatchMakerList.Count > 0)
			{
				foreach (Tile tile in matchableBlockList)
				{
					foreach (TileMatchMaker bef in tileMatchMakerList)
					{
						if( bef.HasTile( tile))
						{
							matcher = bef;
							break;
						}
					}
					
					if( matcher != null) break;
				}
			}

			if( matcher != null)
			{
				matcher.Merge( matchableBlockList, _d );
			}
			else
			{
				matcher = new TileMatchMaker( matchableBlockList, _d );

				Tile bombTile =  findTileWillBeChanged( matchableBlockList.ToArray(), _d);
				// The bomb type comes from this run's length alone; a run merged later does not
				// recompute it here.
				matcher.bombType = tileBombStatus( bombTile, matchableBlockList.Count, _d); // changing tile

				matcher.bombTile = bombTile;
				tileMatchMakerList.Add( matcher );
			}
		}
		
		matchableBlockList.Clear();
	}
	
	/// <summary>
	/// Both tiles must be matchable, of equal colour, and on the same line; for Horizontal that
	/// means the same column, because that pass walks down a column.
	/// </summary>
	private bool bothTileCanMatch( Tile _prev, Tile _next, EMovingDirection _d)
	{
		if( !oneTileCanMatch( _prev, _d) || !oneTileCanMatch( _next, _d) )
		{
			return false;
		}

		if( _prev.getTileColor() != _next.getTileColor())
		{
			return false;
		}

		if( _d == EMovingDirection.Horizontal && _prev.getCol() != _next.getCol())
		{
			return false;
		}

		if( _d == EMovingDirection.Vertical && _prev.getRow() != _next.getRow())
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// A tile is rejected when it is null, not matchable, beyond the row's column limit in
	/// maxColList, or when its colour is past Rainbow in enum order.
	/// </summary>
	private bool oneTileCanMatch( Tile _t, EMovingDirection _d)
	{
		if( _t == null)
		{
			return false;
		}

		if( _t.IsTileCanBeMatched == false)
		{
			return false;
		}
		
		if( _t.getCol() > maxColList[ _t.getRow()])
		{
			return false;
		}
		
		if( _t.getTileColor() > ETileColor.Rainbow )
		{
			return false;
		}
	
		return true;
	}
	
	/// <summary>
	/// Returns the first tile in the run that is the touched tile, shares its row in a Horizontal
	/// run, or shares its column in a Vertical run. Otherwise it picks a random index below count;
	/// with no touched tile, count stays 0 and index 0 is chosen.
	/// </summary>
	private Tile findTileWillBeChanged( Tile[] _tileList, EMovingDirection _d)
	{		
		int count = 0;
		foreach (Tile tile in _tileList)
		{
			if(touchedTile == null)
			{
				continue;
			}

			if(touchedTile.getRow() == tile.getRow() && touchedTile.getCol() == tile.getCol() )
			{
				return tile;
			}

			if(touchedTile.getRow() == tile.getRow() && _d == EMovingDirection.Horizontal )
			{
				return tile;
			}
			
			if(touchedTile.getCol() == tile.getCol() && _d == EMovingDirection.Vertical )
			{
				return tile;
			}
			
			count++;
		}
		
		
		int rndNum = UnityEngine.Random.Range( 0, count);
		
		Tile returnTile = _tileList[ rndNum];
		// A null slot falls back to the tile at the middle index.
		if( returnTile == null)
		{
			CGLog.Normal("CANNOT FIND TILE!!");
			return _tileList[ count / 2];
		}

		return returnTile;
	}

	/// <summary>
	/// Six or more gives Bomb_Clear; five or four give M5 or M4 only when the map allows them. A
	/// five-run on a map without M5 yields Normal rather than M4. The achievement call runs even
	/// when the type is Invalid.
	/// </summary>
	private ETileType tileBombStatus( Tile _t, int _count, EMovingDirection _d)
	{
		ETileType newBombType 		= ETileType.Normal;
		EAchievementType achieveType 	= EAchievementType.Invalid;

		if( _count >= 6) 
		{
			newBombType = ETileType.Bomb_Clear;
			achieveType = EAchievementType.MakeBigM6;
		}
		else if(_count == 5 && GameManager.mapData.isBombAppear(ETileType.Bomb_M5) == true)
		{
			newBombType = ETileType.Bomb_M5;
			achieveType = EAchievementType.MakeM5;
		} 
		else if(_count == 4 && GameManager.mapData.isBombAppear(ETileType.Bomb_M4) == true)
		{
			newBombType = ETileType.Bomb_M4;
			achieveType = EAchievementType.MakeM4;
		}
		// NO ELSE

		AGAchievementManager.sharedManager.addValue(achieveType);

		return newBombType;
	}
	
	#endregion
	
	/// <summary>
	/// For testing animation , not real tiles.
	/// </summary>
	private void GatherTileForAnimation( Tile _target, Tile _aiming, ETileActionType _actionType)
	{
		ETileType toBeBombType = _aiming.getTileType( );
		// A combined type other than Normal overrides the aiming tile's own type.
		ETileType findCombineType = Utility.FindCombineType(_target, _aiming);
		if(findCombineType != ETileType.Normal ) { toBeBombType = findCombineType; }

		if( toBeBombType == ETileType.Bomb_Edge) 
		{
			tileAimingActionEdge( _target, _aiming, _actionType, 1);
		}
		else if( toBeBombType == ETileType.Bomb_Cross || toBeBombType == ETileType.Explosive_3COMBO) 
		{
			tileAimingActionLine( _target, _aiming, _actionType, EMovingDirection.Both, 1);
		}
		else if( toBeBombType == ETileType.Bomb_Clear || toBeBombType == ETileType.Explosive_AllBomb) 
		{
			tileAimingActionClear( _target, _aiming, _actionType);
		}
		else if( toBeBombType == ETileType.Bomb_Special || toBeBombType == ETileType.Explosive_CrossDiagonal) 
		{
			tileAimingActionSpecial( _target, _aiming, _actionType);
		}
		else if( toBeBombType == ETileType.Bomb_M4 || toBeBombType == ETileType.Explosive_SmallBomb) 
		{
			tileAimingActionM4( _target, _aiming, _actionType);
		}
		else if( toBeBombType == ETileType.Bomb_M5) 
		{
			tileAimingActionM5( _target, _aiming, _actionType);
		}
		else if( toBeBombType == ETileType.Bomb_M6) 
		{
			tileAimingActionBombShape( _target, _aiming, _actionType, 1, 0);
		}
		else if( toBeBombType == ETileType.Bomb_BigM4) 
		{
			// BigM4 fires the laser both ways by swapping the roles of target and aim.
			tileAimingActionLaser( _target, _aiming, _actionType);
			tileAimingActionLaser( _aiming, _target, _actionType);
		}
		else if(toBeBombType == ETileType.Explosive_BigBomb || toBeBombType == ETileType.Explosive_5COMBO )
		{
			tileAimingActionBombShape( _target, _aiming, _actionType, 2, 1);
		}
		else if(toBeBombType == ETileType.Explosive_Hor ) 	// L4 - left
		{
			tileAimingActionLine( _target, _aiming, _actionType, EMovingDirection.Horizontal, 1);
		}
		else if(toBeBombType == ETileType.Explosive_Ver ) 	// L4 - right
		{
			tileAimingActionLine( _target, _aiming, _actionType, EMovingDirection.Vertical, 1);
		}
		else if(toBeBombType == ETileType.Explosive_Chess ) // L4 - chess
		{
			tileAimingActionChess( _target, _aiming, _actionType);
		}
		else if(toBeBombType == ETileType.Explosive_7COMBO) // L5 - sphere
		{
			tileAimingActionLine( _target, _aiming, _actionType, EMovingDirection.Both, 3);
		}


		bool action = false;
		if( _actionType == ETileActionType.Check || _actionType == ETileActionType.Add)
		{
			action = true;
		}

		// For Check and Add, one queued bomb is taken from aniBombQueue and processed as both
		// target and aim in the next animation phase; the recursion goes on while the queue still
		// holds tiles.
		if( action && aniBombQueue.Count > 0)
		{
			bombAnimationPhase++;
			
			Tile queTile = aniBombQueue[0];
			
			aniBombQueue.Remove( queTile);
			
			this.GatherTileForAnimation( queTile, queTile, _actionType);
		}
	}
}
