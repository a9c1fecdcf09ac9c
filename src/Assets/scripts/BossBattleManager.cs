/*
 * Runs the boss's tile-decaying attack on the board when the map data names a boss. Board code
 * calls startWithDecaying once for the opening attack and decayOneBlock on later turns. Each of
 * these starts ArmAppearStart, which slides the arm sprite in; the tween callback then sends a
 * particle effect from the arm's first child to each chosen tile, marks the tile decayed and hides
 * the arm again. The game status is held at Attacking during this and set back to Stopped when the
 * effects finish. decayTileRemoved undoes a decay and can stun the boss for one turn, and
 * moveDwarfAway handles freed dwarf pieces.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossBattleManager : MonoBehaviour {
	
	private	UIAtlas						atlas;
	private	TileManager					tManager;
	private	SwampManager				sManager;
	private	GameSceneTargetManager		targetManager;
	public	GameObject					bossObject;
	public	UISprite					armSprite;
	private	Vector3						armSpriteHiddenPosition;
	private Vector3						armSpriteAppearPosition;
	private Vector3						armSpriteReadyPosition;
	
	private	BossData					targetBossData = null;
	
	/// <summary>
	/// Decayed tiles counted against targetBossData.maxCount; raised in decayTileEnded and lowered
	/// in decayTileRemoved.
	/// </summary>
	private	int							currentCount = 0;
	
	private	bool						initialAnimationPlayed = false;
	
	private	bool						mDefeated = false;
	
	private	Tile						decayTargetTile = null;
	
	/// <summary>
	/// Effects that have reached their tile but not yet run decayTileEnded; when decayTileEnded
	/// brings it back to zero, the attack is over.
	/// </summary>
	private	int							decayAniCount = 0;
	
	/// <summary>
	/// Turns the boss skips after a decayed tile is cleared without a bomb; decayOneBlock spends
	/// one per call.
	/// </summary>
	private	int							stunCount = 0;
	
	public	GameObject					bossImageObject = null;
	
	public	UISprite					bossHaloImage = null;

	public	GameObject					normalImageObject = null;
	public bool	defeated{ set { mDefeated = value; } }
	// Use this for initialization
	void Awake () {
		atlas						= AtlasLoader.Loader.atlas;
		tManager					= TileManager.Instance;
		sManager					= SwampManager.Instance;
		targetManager				= GameSceneTargetManager.Instance;
		int bossID					= GameManager.mapData.bossID;
		// A negative boss ID means a normal stage: the boss visuals are destroyed and
		// targetBossData stays null, so startWithDecaying and decayOneBlock return false.
		if(bossID < 0)
		{
			bossHaloImage			= null;
			Destroy(bossImageObject);
			if(bossObject != null)
				Destroy(bossObject);
			
			return;
		}
		
		targetBossData				= GameDataManager.Instance.getBossData(bossID);
		if(targetBossData == null) {
			Destroy(bossImageObject);
			if(bossObject != null)
				Destroy(bossObject);
			
			return;
		}
		
		Destroy(normalImageObject);
		
		// The arm starts off-screen to the left by 1.1 times its width. For example, an appear x
		// of 0 and a width of 200 give a hidden x of -220; the ready position is 180 scaled units
		// right of that, which is -40 at a scale factor of 1.
		armSpriteAppearPosition		= armSprite.transform.localPosition;
		armSpriteHiddenPosition		= armSpriteAppearPosition;
		armSpriteHiddenPosition.x	-= armSprite.width * 1.1f;
		
		armSpriteReadyPosition		= armSpriteHiddenPosition + new Vector3(180f * Utility.WindowScaleFactor, 0f, 0f);
		
		armSprite.transform.localPosition	= armSpriteHiddenPosition;
	}
	
	void Start () {
		if(targetBossData == null)
			return;
			
		mDefeated					= false;
		
		currentCount				= 0;
		
		decayAniCount				= 0;
	}
	
	public bool moveDwarfAway(Tile _t) {
		// A DwarfID of zero or below means no dwarf remains here, so nothing is removed and false
		// is returned.
		if(_t.DwarfID <= 0)
			return false;
		
		// The removal counts toward the general dwarf total only when no ShootDwarf goal takes it.
		if(targetManager == null || !targetManager.getTarget(EGameSuccessType.ShootDwarf, _t, 1))
			GameManager.Instance.addDwarfRemovedCount(1);
		
		_t.DwarfCount				-= 1;
		
		if(_t.DwarfCount <= 0) {
			GameSceneSound.Instance.playSound(EGameSceneSound.BreakIce);
			
			dwarfGetAnimation(_t);
			
			// Negating the ID, e.g. 3 to -3, makes later calls on this tile return false at the
			// first check.
			_t.DwarfID				*= -1;
		}
		
		return true;
	}
	
	void dwarfGetAnimation(Tile _t) {
		string sprName				= _t.src + "_release";
		UISprite dwarfSpr			= NGUITools.AddSprite(gameObject, atlas, sprName);
		
		dwarfSpr.MakePixelPerfect();
		
		dwarfSpr.depth				= _t.tSprite.depth + 50;
		dwarfSpr.transform.localPosition			= _t.transform.localPosition;
		
		// After 0.51 s the released sprite is passed to moveDwarfOut, which flies it off the
		// screen; dwarfMoveOutEnded then destroys it.
		this.Invoke("moveDwarfOut", dwarfSpr, 0.51f);
		
		GameSceneEffectManager effectMgr = GameSceneEffectManager.Instance;
		if(effectMgr != null)
		{
			effectMgr.ShowEffect(effectMgr.breakIce, _t.transform.localPosition, 0);
		}
	}
	
	void moveDwarfOut(UISprite effect) {
		Vector3 winSize				= Utility.WindowSize;
		
		// The target lies below the window at a random x within 80% of its width either way;
		// duration grows with distance, e.g. 1000 units take 2.1 s.
		float newX					= Random.Range(winSize.x * -0.8f, winSize.x * 0.8f);
		
		Vector3 targetPos			= new Vector3(newX, winSize.y * -1.3f, 0f);
		
		float duration				= Vector3.Distance(effect.transform.localPosition, targetPos) * 0.0021f;
		
		TweenPosition move			= TweenPosition.Begin(effect.gameObject, duration, targetPos);
		move.method					= UITweener.Method.EaseInOut;
		move.steeperCurves			= true;
		move.eventReceiver			= gameObject;
		move.callWhenFinished		= "dwarfMoveOutEnded";
		
		Invoke("dwarfSound", 0.35f);
	}
	
	void dwarfSound() {
		GameSceneSound.Instance.playSound(EGameSceneSound.FreeDwarf);
	}
	
	void dwarfMoveOutEnded(TweenPosition _move) {
		Destroy(_move.cachedTransform.gameObject);
		
		AchievementExManager.sharedManager.addValue(AchievementExManager.ACHIV_CATEGORY_DWARF, 1);
	}
	
	public bool startWithDecaying() {
		if(targetBossData == null)
			return false;
		
		// The opening attack runs at most once; decayTargetTile is still null then, so
		// armAppearEnded decays startCount random tiles instead of one.
		if(initialAnimationPlayed)
			return false;
		
		if(targetBossData.startCount > 0) {
			initialAnimationPlayed	= true;
			
			StartCoroutine(ArmAppearStart());
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Groups undecayed normal tiles by color, leaving out tiles under a swamp, then picks a random
	/// tile from the largest group. A group replaces the chosen one only when it is strictly
	/// larger, and null is returned when every group is empty.
	/// </summary>
	Tile findDecayTargetTile() {
		List<Tile> normalTiles		= tManager.makeRandomTiles(-1, ETileType.Normal);
		
		Dictionary<ETileColor, List<Tile>> tilesByColor = new Dictionary<ETileColor, List<Tile>>();
		
		foreach(Tile t in normalTiles) {
			if(t.decayed)
				continue;
			
			ETileColor tColor = t.getTileColor();
			List<Tile> tList = null;
			
			bool firstAdd = false;
			// A color's list is created even if its tile is then skipped for a swamp, so a color
			// can map to an empty list.
			if(!tilesByColor.ContainsKey(tColor)) {
				tList = new List<Tile>();
				firstAdd = true;
			} else {
				tList = tilesByColor[tColor];
			}
			
			if(tList == null)
				continue;
			
			if(!sManager.isSwampExist(t.getRow(), t.getCol()))
				tList.Add(t);
			
			if(firstAdd)
				tilesByColor.Add(tColor, tList);
		}
		
		List<Tile> chosenList	= null;
		foreach(List<Tile> tiles in tilesByColor.Values) {
			if(chosenList == null || chosenList.Count < tiles.Count)
				chosenList = tiles;
		}
		
		if(chosenList == null || chosenList.Count == 0)
			return null;
		
		int randIndex			= Random.Range(0, chosenList.Count);
		
		Tile targetTile			= chosenList[randIndex];
		
		foreach(List<Tile> tiles in tilesByColor.Values)
			tiles.Clear();
		
		tilesByColor.Clear();
		
		return targetTile;
	}
	
	public bool decayOneBlock() {
		if(targetBossData == null)
			return false;
		
		if(mDefeated)
			return false;
		
		// While stunned, the call only spends a stun turn; when the last one is spent, the arm is
		// parked at its ready position.
		if(stunCount > 0) {
			--stunCount;
			
			if(stunCount == 0)
				armSprite.transform.localPosition = armSpriteReadyPosition;
			
			return false;
		}
		
		decayTargetTile			= null;
		
		if(currentCount >= targetBossData.maxCount)
			return false;
		
		decayTargetTile			= findDecayTargetTile();
		if(decayTargetTile == null)
			return false;
		
		StartCoroutine(ArmAppearStart());
		
		return true;
	}
	
	IEnumerator ArmAppearStart() {
		// If the status is already Attacking, this attack is dropped; an item animation, by
		// contrast, is waited out.
		if(GameManager.Instance.gameStatus == EGameStatus.Attacking) {
			yield break;
		}

		while(GameManager.Instance.gameStatus == EGameStatus.ItemAnimating)
			yield return null;
		
		GameManager.Instance.gameStatus = EGameStatus.Attacking;
		
		SoundManager.playGameSceneSound(EGameSceneSound.BossHandAppear);
		
		TweenPosition armMove	= TweenPosition.Begin(armSprite.gameObject, 1f, armSpriteAppearPosition);
		armMove.steeperCurves	= true;
		armMove.method			= UITweener.Method.EaseOut;
		// When the arm finishes its 1 s slide-in, armAppearEnded picks the tiles to decay.
		armMove.callWhenFinished	= "armAppearEnded";
		armMove.eventReceiver	= gameObject;
		
		decayAniCount			= 0;
	}
	
	void armAppearEnded() {
		if(decayTargetTile != null) {
			decayTileStart(decayTargetTile);
		} else if(targetBossData != null) {
			if(targetBossData.startCount > 0) {
				List<Tile> startTiles= tManager.makeRandomTiles(targetBossData.startCount, ETileType.Normal);
				
				// With no normal tile to decay, no effect will run, so the status is released here
				// instead of in decayTileEnded.
				if(startTiles == null || startTiles.Count <= 0) {
					GameManager.Instance.gameStatus = EGameStatus.Stopped;
					return;
				}
				
				foreach(Tile t in startTiles)
					decayTileStart(t);
			}
		}
	}
	
	void decayTileStart(Tile _t) {
		StartCoroutine(DecayTileStart(_t));
	}
	
	IEnumerator DecayTileStart(object obj) {
		Tile dstTile			= obj as Tile;
		
		GameSceneSound.Instance.playSound(EGameSceneSound.BossMagic);
		
		Transform finger		= armSprite.transform.GetChild(0);
		
		Vector3 effectStartPos	= finger.position;
		
		GameSceneEffectManager effectMgr = GameSceneEffectManager.Instance;
		if(effectMgr == null)
			yield break;
		
		ParticleSystem effect	= effectMgr.ShowEffect(effectMgr.bossAttack, effectStartPos, false, true, 1);
		
		effect.transform.position = effectStartPos;
		
		effect.Play();
		
		Vector3 deltaPos		= dstTile.transform.position - effect.transform.position;
		
		float curMag			= deltaPos.magnitude;
		float lastMag			= curMag;
		// The effect moves 0.93 world units per second toward the tile and stops on the first
		// frame its distance grows, meaning it has passed the tile; it is then snapped onto it.
		while(lastMag - curMag >= 0f) {
			lastMag				= curMag;
			
			deltaPos			= dstTile.transform.position - effect.transform.position;
			curMag				= deltaPos.magnitude;
			
			effect.transform.position	+= deltaPos.normalized * Time.deltaTime * 0.93f;
			
			yield return 0;
		}
		
		effect.transform.position = dstTile.transform.position;
		
		decayAniCount++;
		
		yield return 0;
		
		decayTileEnded(dstTile);
		
		Destroy(effect.gameObject);
	}
	
	void decayTileEnded(Tile _t) {
		GameSceneEffectManager effectMgr = GameSceneEffectManager.Instance;
		if(effectMgr != null) {
			effectMgr.ShowEffect(effectMgr.bossAttacked, _t.transform.localPosition, 0);
		}
		
		_t.decayed					= true;
		
		currentCount++;
		
		decayAniCount--;
		
		if(decayAniCount == 0) {
			GameManager.Instance.gameStatus = EGameStatus.Stopped;
			
			armHide();
			
			// If an ending status is already set, the tile manager's ending step runs now that the
			// attack is over.
			if(GameManager.Instance.endingStatus != EGameEndingStatus.NotEnded)
				tManager.endingWhenTileMoveEnded();
		}
	}
	
	void armHide() {
		TweenPosition armMove	= TweenPosition.Begin(armSprite.gameObject, 0.1f, armSpriteHiddenPosition);
		armMove.steeperCurves	= true;
		armMove.method			= UITweener.Method.EaseIn;
	}
	
	void moveEffectEnded(TweenPosition _pos) {
		if(_pos != null) {
			GameObject go			= _pos.cachedTransform.gameObject;
			if(go != null)
				Destroy(go);
		}
	}

	public void decayTileRemoved(Tile _tile) {
		// A tile that was not decayed matters only if it is a virus type, which lowers
		// currentCount by one.
		if(!_tile.decayed) {
			ETileType tType			= _tile.getTileType();
				
			if(tType == ETileType.Virus || tType == ETileType.WeakVirus || tType == ETileType.CrystalVirus || tType == ETileType.CrystalWeakVirus)
				currentCount--;
			
			return;
		}
		
		armSprite.transform.localPosition = armSpriteHiddenPosition;
		
		bool bombAttacked		= _tile.isTileBombCanShoot(false);
		// Clearing a decayed tile without a bomb, when the tile is not explosive, stuns the boss
		// for one decayOneBlock call and frees one slot under maxCount. Bomb or explosive clears
		// keep the count.
		if(!bombAttacked && !_tile.isTileExplosive) {
			stunCount			= 1;
			currentCount--;
		}
		
		_tile.decayed			= false;
		
		AchievementExManager.sharedManager.addValue(AchievementExManager.ACHIV_CATEGORY_DECAY, 1);
	}
	
	public void bossEndingAnimation() {
		if(bossHaloImage != null) {
			TweenAlpha alpha		= TweenAlpha.Begin(bossHaloImage.gameObject, 1.5f, 0f);
			alpha.method			= UITweener.Method.EaseIn;
		}
		
		List<Tile> tiles		= tManager.getAllTile();
		
		Vector2 winSize			= Utility.WindowSize;
		
		foreach(Tile t in tiles) {
			if(!t.decayed)
				continue;
			
			GameSceneEffectManager effectMgr = GameSceneEffectManager.Instance;
			// A missing effect manager ends the whole method, leaving the remaining tiles without
			// effects.
			if(effectMgr == null)
				return;
			
			ParticleSystem effect	= effectMgr.ShowEffect(effectMgr.bossAttack, t.transform.position, false, true, 1);
			
			Debug.Log(transform.position + " - " + effect.transform.position);
			
			effect.Play();
			
			// Each effect flies from its decayed tile to the arm's height, 40% of the window width
			// left of center, taking 0.0028 s per unit of distance; moveEffectEnded destroys it.
			Vector3 tgtPos			= armSprite.transform.localPosition;
			tgtPos.x				= winSize.x * -0.4f;
			float duration			= Vector3.Distance(tgtPos, t.transform.localPosition) * 0.0028f;
			
			TweenPosition move		= TweenPosition.Begin(effect.gameObject, duration, tgtPos);
			move.steeperCurves		= true;
			move.method				= UITweener.Method.EaseOut;
			move.eventReceiver		= gameObject;
			move.callWhenFinished	= "moveEffectEnded";
		}

	}
}
