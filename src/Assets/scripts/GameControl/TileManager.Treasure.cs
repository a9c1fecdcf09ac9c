/*
 * Opens treasure tiles for TileManager. openTreasure picks a random normal, non-decayed tile that
 * has no pending opener, and rolls a tile type from the map's treasure probability data. An
 * open-chest sprite then grows, shrinks and fades, while a sprite of the rolled type flies from
 * the chest to the picked tile. treasureOpenerDic, keyed by makeHashKey of row and col, holds each
 * pending opener, so no two openers share a target. After the flight, setTreasureOpenedWithOpener
 * applies the rolled type. setRestTilesWithTreasureDic and clearTreasureDic settle or discard
 * openers still pending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class TileManager : MonoBehaviour, IGameManager, IUserDataManager {
	//--------------------------------------------------------------------------------------------------------------//
	// treasure tile first method
	private void openTreasure(Tile _t) {
		if (_t.getTileType() != ETileType.Treasure) {
			return;
		}
		
		// This pool is the only source of targets, so a null or empty pool ends the opening with
		// nothing drawn.
		List<Tile> objects = makeRandomTiles(-1, ETileType.Normal);
		if (objects == null || objects.Count <= 0) {
			return;
		}
		
		// find not decayed tiles without an opener
		bool notDecayedExist = false;
		// This check guarantees at least one acceptable tile, so the random retry loop below
		// always ends.
		foreach (Tile t in objects) {
			if (t.decayed == false && !treasureOpenerDic.ContainsKey(makeHashKey(t.getRow(), t.getCol()))) {
				notDecayedExist = true;
				break;
			}
		}
		if (!notDecayedExist) {
			return;
		}
		
		Tile target = null;
		string targetKey = null;
		
		while (true) {
			// Retries at random instead of filtering first, so with few valid tiles it can take
			// many passes.
			int randomIndex = UnityEngine.Random.Range(0, objects.Count);
			target = objects[randomIndex];
			
			if (target.decayed) {
				continue;
			}
			
			targetKey = makeHashKey(target.getRow(), target.getCol());
			if (!treasureOpenerDic.ContainsKey(targetKey)) {
				break;
			}
		}
		
		TreasureProbData data = GameDataManager.Instance.getProbData(GameManager.mapData.treasureID);
		if (data == null) {
			return;
		}
		
		ETileType destType = data.randomTileType;
		string src = null;
		
		// Types 101 to 200 use obstacle sprite names, and all other types use normal tile sprite
		// names.
		if ((int)destType > 100 && (int)destType < 201) {
			src = TileObsSprite.obsSrc(destType);
		}
		else {
			src = TileSprite.GetTileSpriteName(destType);
		}
		
		UISprite sp2 = NGUITools.AddSprite(tileBoard, atlas, "chest_box_open");
		sp2.MakePixelPerfect();
		
		// The pixel-perfect chest is scaled by the window factor, then grown to 1.5 times over
		// 0.36 s, after which treasureOpenBiggerEnded takes over.
		float scaleFactor = Utility.WindowScaleFactor;
		float w = sp2.width * scaleFactor;
		float h = sp2.height * scaleFactor;
		sp2.width = (int)w;
		sp2.height = (int)h;
		sp2.transform.localPosition = _t.transform.localPosition;
		// The chest (depth 27) draws above the flying sprite (depth 24).
		sp2.depth = 27;
		
		TweenSize bigger = TweenSize.Begin(sp2, 0.36f, (int)(w * 1.5f), (int)(h * 1.5f));
		bigger.steeperCurves = true;
		bigger.method = UITweener.Method.EaseIn;
		bigger.callWhenFinished = "treasureOpenBiggerEnded";
		bigger.eventReceiver = this.gameObject;
		
		UISprite sp = NGUITools.AddSprite(tileBoard, atlas, src);
		sp.MakePixelPerfect();
		// The flying sprite starts on the chest tile's cell and waits 0.25 s before
		// treasureSpriteMoveStart moves it to the target.
		sp.transform.localPosition = Utility.PositionWithRowNCol(_t.getRow(), _t.getCol());
		sp.depth = 24;
		sp.spriteName = src;
		
		TileTreasureOpener opener = sp.gameObject.AddComponent<TileTreasureOpener>();
		
		opener.row = target.getRow();
		opener.col = target.getCol();
		opener.destType = destType;
		opener.status = ETreasureOpenerStatus.Made;
		
		// Registering the key here is what keeps later openTreasure calls from picking this tile
		// until the opener is removed.
		treasureOpenerDic.Add(targetKey, opener);
		
		this.Invoke("treasureSpriteMoveStart", sp, 0.25f);
		
		SoundManager.playGameSceneSound(EGameSceneSound.ObstacleGoldBox);
	}
	
	private void treasureOpenBiggerEnded(TweenSize _bigger) {
		UIWidget sp1 = _bigger.cachedWidget;
		
		if (sp1 != null) {
			// 0.667 roughly undoes the 1.5 growth: 150 becomes 100 after truncating to int.
			int w = (int)(sp1.width * 0.667f);
			int h = (int)(sp1.height * 0.667f);
			
			TweenSize shrinker = TweenSize.Begin(sp1, 0.36f, w, h);
			shrinker.steeperCurves = true;
			shrinker.method = UITweener.Method.EaseOut;
			shrinker.callWhenFinished = "treasureOpenSmallerEnded";
			shrinker.eventReceiver = this.gameObject;
			
			// The fade runs alongside the shrink, so the chest is invisible by the time
			// treasureOpenSmallerEnded destroys it.
			TweenAlpha alpha = TweenAlpha.Begin(sp1.gameObject, 0.36f, 0f);
			alpha.method = UITweener.Method.EaseIn;
			alpha.steeperCurves = true;
		}
	}
	
	private void treasureOpenSmallerEnded(TweenSize _smaller) {
		GameObject target = _smaller.cachedWidget.gameObject;
		
		if (target != null) {
			Destroy(target);
		}
	}
	//--------------------------------------------------------------------------------------------------------------//
	
	//--------------------------------------------------------------------------------------------------------------//
	// treasure tile second method
	private void treasureSpriteMoveStart(UISprite _sp) {
		TileTreasureOpener opener = _sp.gameObject.GetComponent<TileTreasureOpener>();
		if (opener == null) {
			return;
		}
		
		// Moving is the state setRestTilesWithTreasureDic resolves at once.
		opener.status = ETreasureOpenerStatus.Moving;
		
		Vector3 dest = Utility.PositionWithRowNCol(opener.row, opener.col);
		
		TweenPosition mover = TweenPosition.Begin(_sp.gameObject, 0.52f, dest);
		mover.steeperCurves = true;
		mover.method = UITweener.Method.EaseIn;
		mover.callWhenFinished = "treasureSpriteMoveEnded";
		mover.eventReceiver = this.gameObject;
	}
	
	private void treasureSpriteMoveEnded(TweenPosition _move) {
		GameObject target = _move.cachedTransform.gameObject;
		TileTreasureOpener opener = target.GetComponent<TileTreasureOpener>();
		
		if (opener != null) {
			opener.status = ETreasureOpenerStatus.Complete;
			setTreasureOpenedWithOpener(opener, target);
		}
		
		// The flying sprite is destroyed whether or not it carried an opener.
		Destroy(target);
	}
	
	private void setTreasureOpenedWithOpener(TileTreasureOpener _opener, GameObject _movedObject) {
		if (_opener == null) {
			return;
		}
		
		string hashKey = makeHashKey(_opener.row, _opener.col);
		// The rolled type is applied only if the tile still exists and is still a Treasure tile.
		if (tileTable.ContainsKey(hashKey)) {
			Tile t = tileTable[hashKey];
			if (t.getTileType() == ETileType.Treasure) {
				t.saveTileTypeForce(ETileType.Normal);
				
				t.SetTileType(_opener.destType);
				
				// Rolled types that can shoot as bombs or explode are marked protected.
				if (t.isTileBombCanShoot(false) || t.isTileExplosive) {
					t.isProtected = true;
				}
			
				t.restoreFromTileAnimation();
				
				restoreAbsolutelyRemovedTile(t);
			}
		}
		
		// The key is removed even when no tile was changed, which frees the cell for later
		// openers.
		if (treasureOpenerDic.ContainsKey(hashKey)) {
			treasureOpenerDic.Remove(hashKey);
		}
	}
	
	/// <summary>
	/// Returns false when nothing is pending. Otherwise each key whose tile exists has its type
	/// saved. If that opener is still Moving, the rolled type is applied at once and the opener
	/// removed and destroyed. Openers in other states stay registered. The result is false if any
	/// key has no tile.
	/// </summary>
	private bool setRestTilesWithTreasureDic() {
		if (treasureOpenerDic == null || treasureOpenerDic.Keys.Count <= 0) {
			return false;
		}
		
		// The keys are copied because entries are removed while looping.
		List<string> keys = treasureOpenerDic.Keys.ToList();
		
		bool allCompleted = true;
		
		foreach (string s in keys) {
			if (tileTable.ContainsKey(s)) {
				Tile t = tileTable[s];
				t.saveTileType();
				
				TileTreasureOpener opener = treasureOpenerDic[s];
				if (opener.status == ETreasureOpenerStatus.Moving) {
					t.SetTileType(opener.destType);
					
					if (t.isTileBombCanShoot(false) || t.isTileExplosive) {
						t.isProtected = true;
					}
					
					treasureOpenerDic.Remove(s);
					Destroy(opener.gameObject);
				}
			}
			else {
				allCompleted = false;
			}
		}
		
		return allCompleted;
	}
	
	private void clearTreasureDic() {
		// Destroys every remaining opener sprite, then empties the dictionary so that no stale key
		// blocks later picks.
		foreach (TileTreasureOpener opener in treasureOpenerDic.Values) {
			Destroy(opener.gameObject);
		}
		treasureOpenerDic.Clear();
	}
	//--------------------------------------------------------------------------------------------------------------//


	#region TileManager class variables and functions
	private class TileAimParameter {
		public Tile tile;
		public ETileType aimType;
		public bool isComposed;
		public bool isDecayed;
		
		public TileAimParameter(Tile _t, ETileType _type, bool _isComposed, bool _isDecayed) {
			tile = _t;
			aimType = _type;
			isComposed = _isComposed;
			isDecayed = _isDecayed;
		}
	}
	#endregion
	
	

	#region strans effect class function area
	private class StScore {
		public int row;
		public int col;
		public ETileColor color;
		public int number;
		public EffectText scoreEffect;
	}
	
	
	#endregion
}
