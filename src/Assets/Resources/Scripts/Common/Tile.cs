/*
 * Represents one board cell: it holds the tile's type, color, grid position and any attached
 * dwarf, time-bomb, gravity-change or decay component, and redraws its tile and obstacle sprites
 * whenever these change. Type changes go through SetTileType, which drops components that no
 * longer fit, plays the removal effect of the outgoing obstacle, calls ResetSprites and then
 * tileSettingAnimation for the glow effect and ignition growth. A move starts in readyToMove,
 * which registers the tile with GameManager; a linear tween, or the accelerating Update loop with
 * an optional bounce, then reaches endMove, which reports back, with a two-second Invoke as a
 * fallback. Read-only properties classify the current type for board rules.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tile : MonoBehaviour
{
	[SerializeField]
	private ETileType type;
	public ETileType nextTileType { get; set; }
	[SerializeField]
	private ETileType savedType;
	
	[SerializeField]
	private ETileColor color;
	public ETileColor nextTileColor { get; set; }

	/// <summary>
	/// Grid coordinates, set to -1 in Awake until the tile is placed.
	/// </summary>
	public int row, col;
	/// <summary>
	/// Snapshot taken by saveTilePrevPosition and used by moveTileBack.
	/// </summary>
	private int prevRow, prevCol;

	private float fadeOutTime;

	/// <summary>
	/// True from readyToMove until endMove; readyToMove returns early while it is set, so a tile
	/// runs one move at a time.
	/// </summary>
	public bool mIsMoving;
	private bool mDecayed;
	
	public bool dropped = false;

	public UISprite tSprite;
	public TileSprite tSpriteComp;

	public UISprite oSprite;
	public TileObsSprite oSpriteComp;

	[SerializeField]
	private ParticleSystem tileEffect;
	private EMovingDirection directionForBomb;

	// for bombs
	public bool mIgnited;
	private int mBombPower;
	private bool mIsBombSquare;
	/// <summary>
	/// Used by biggerAnimation's pulse: scale 1 to 1.35 over 0.59 seconds, repeated.
	/// </summary>
	private float bombScaleValue, bombScaleTime;

	// for move animation
	private float xDirection, yDirection;
	float bounceValue;
	private bool isLinearMove;
	/// <summary>
	/// Units are per second, scaled by the window factor in Awake; acceleration is added once per
	/// frame, not per second.
	/// </summary>
	private float currentVelocity, minVelocity, maxVelocity, acceleration;
	private Vector3 movingStartPosition, movingEndPosition;

	// for protection
	public bool mIsProtected = false;

	// for gravity change
	private GravityChangeTile gravityTileComp = null;

	// for bomb7
	private bool growingBigger = false;

	// for MarbleTile
	private int mBlockID;
	
	
	// for animation 
	public bool animationActivated = false;
	
	private EBossMapStatus bombOwner;
	/// <summary>
	/// The setter logs a warning and redraws; resetTile writes the backing field directly, so it
	/// neither logs nor redraws.
	/// </summary>
	public EBossMapStatus currentBombOwner {
		get{
			return bombOwner;
		}
		set{
			CGLog.Warning("bombOwner setting outside " +value);
			bombOwner = value;
			ResetSprites();
		}
	}
	
	// for dwarf
	[SerializeField]
	private TileDwarfComponent dwarfComponent = null;
	
	// for time bomb
	[SerializeField]
	private TileTimeBombComponent timeBombComponent = null;
	
	private int mTileCount;

	private GameSceneEffectManager effectMgr;

	public bool isSwitch;

	// for mirror
	private MirrorManager mirrorManager;

	/// <summary>
	/// Filled by AddAnimationObjList, whose capacity depends on shadow count, dwarf count or a
	/// default of one.
	/// </summary>
	public List<TileAnimationObject> playableAnimationObjectList = new List<TileAnimationObject>();

	public int ShadowCount
	{
		get{
			// mirrorManager is looked up once in Awake, so this depends on a MirrorManager
			// existing in the scene at that point.
			return mirrorManager.GetShadowCount(this);
		}
	}
	
	// Use this for initialization
	void Awake()
	{
		MakeTileSprites();

		effectMgr = GameSceneEffectManager.Instance;
		
		mBombPower = 1;
		
		fadeOutTime = 0.35f;
		
		bombScaleValue = 1.35f;
		bombScaleTime = 0.59f;
		
		// Must be set before the velocity lines, which multiply by it. With a factor of 1, speed
		// starts at 105 and after 19 frames reaches 105 + 19 × 95 = 1910, clamped to 1900.
		scaleFactor = Utility.WindowScaleFactor;
		
		minVelocity = 105f * scaleFactor;
		maxVelocity = 1900f * scaleFactor;
		acceleration = 95f * scaleFactor;
		
		// resetTile needs the sprites already sized and sets type Normal and a random color before
		// row and col are cleared.
		resetTile();

		row = -1; col = -1;
		prevRow = -1; prevCol = -1;

		mirrorManager = GameObject.FindObjectOfType<MirrorManager>();
	}

	/// <summary>
	/// Returns the tile to a plain Normal tile of random color at full scale and alpha, removing
	/// attached components, tweens and the particle effect.
	/// </summary>
	public void resetTile()
	{
		if(dwarfComponent != null)
			Destroy(dwarfComponent);
		dwarfComponent = null;
		if(timeBombComponent != null)
			Destroy(timeBombComponent);
		timeBombComponent = null;
		
		// Goes through the ignited property, which clears animationActivated, so a pending growth
		// callback only restores the base size and stops.
		ignited = false;
		
		mDecayed = false;
		
		dropped = false;

		growingBigger = false;
		
		tSprite.color = Color.white;
		oSprite.color = Color.white;
		
		if (tileEffect != null)
		{
			Destroy (tileEffect.gameObject);
			tileEffect = null;			
		}
		
		// -1 makes ResetSprites skip the marble sprite and makes BlockID report -1.
		mBlockID = -1;
		
		bombOwner = EBossMapStatus.Neutral;
		
		// The Invalid setter destroys any GravityChangeTile component.
		gravityDirection = EGravityDirection.Invalid;
		
		savedType = ETileType.Invalid;
		
		// Set before ShuffleTile so the redraw it triggers uses the plain tile sprite.
		type = ETileType.Normal;
		
		if(dwarfComponent != null)
			Destroy (dwarfComponent);
		
		ShuffleTile();

		TweenScale ts = gameObject.GetComponent<TweenScale>();
		if(ts != null)
			Destroy(ts);
		
		TweenPosition tp = gameObject.GetComponent<TweenPosition>();
		if(tp != null)
			Destroy(tp);

		gameObject.transform.localScale = Vector3.one;

		// Type is already Normal here, so this writes the tile sprite's alpha.
		tileAlpha = 1.0f;
	}

	public void ShuffleTile()
	{
		SetTileColor(GameManager.Instance.MakeRandomColor ());
	}
	
	/// <summary>
	/// Chooses one tile sprite by priority: dwarf with count above 0, then time bomb with countdown
	/// above 0, then marble block id, then the plain sprite from color, type and decay. The
	/// obstacle sprite is refreshed from type and mTileCount in every case.
	/// </summary>
	void ResetSprites()
	{
		if(this.dwarfComponent != null && this.dwarfComponent.dwarfCount > 0)
		{
			tSpriteComp.SetDwarfSprite(color, this.dwarfComponent.dwarfID, this.dwarfComponent.dwarfCount);
		}
		else if(this.timeBombComponent != null && this.timeBombComponent.countdown > 0)
		{
			tSpriteComp.SetTimeBombSprite(color, this.timeBombComponent.timeBombID, this.timeBombComponent.countdown);
		}
		else if(this.mBlockID >= 0)
		{
			tSpriteComp.SetMarbleTileSprite(this.mBlockID);
		}
		else
		{
			tSpriteComp.SetTileSprite(color, type, false, mDecayed);
		}
		oSpriteComp.setTileObsTexture(type, mTileCount);
	}
	
	private void MakeTileSprites()
	{
		int width = GameManager.Instance.tileWidth;
		int height = GameManager.Instance.tileHeight;
		
		// The obstacle sprite draws above the tile sprite; addDepth shifts both by the same
		// amount, keeping the gap of 3.
		tSprite.depth = 9;
		oSprite.depth = 12;
		
		tSprite.width = width;
		tSprite.height = height;
		oSprite.width = width;
		oSprite.height = height;
	}
	
	/// <summary>
	/// Monster is refused; BLOCK needs mBlockID set first (the BlockID setter does this); DWARF
	/// needs the component first (the DwarfID setter does this); Normal_SameColor is turned into
	/// Normal.
	/// </summary>
	public void SetTileType(ETileType _type)
	{
		if(_type == ETileType.Monster)
		{
			CGLog.Error ("DO NOT SET MONSTER TILE");
			return;
		}
		if(_type == ETileType.BLOCK && mBlockID < 0)
		{
			CGLog.Error ("SET MARBLE ID INSTEAD");
			return;
		}
		if(_type == ETileType.DWARF && dwarfComponent == null)
		{
			CGLog.Error ("SET CROWN ID INSTEAD");
			return;
		}
		if(_type == ETileType.Normal_SameColor)
		{
			SetTileType(ETileType.Normal);
			return;
		}
		
		
		// The dwarf component survives for DWARF, ClosedCrown and any type numbered 100 or above.
		if(_type != ETileType.DWARF && _type != ETileType.ClosedCrown && (int)_type < 100 && dwarfComponent != null)
		{
			Destroy(dwarfComponent);
			dwarfComponent = null;
		}
		
		if(_type != ETileType.TimeBomb && timeBombComponent != null)
		{
			Destroy(timeBombComponent);
			timeBombComponent = null;
		}
		
		// Runs before the assignment below, so the effect matches the outgoing type; for example
		// Rock to Normal plays the rock effect and stone sound. Skipped when the new type is
		// TimeBomb.
		if(_type != ETileType.TimeBomb)
			ShowTileDestroyAnimation(_type);
		
		if(type == ETileType.DWARF)
			CGLog.Warning("ATTEMPT TO SETTING CROWN TO / " + _type);
		
		this.type = _type;
		
		ResetSprites();
		
		tileSettingAnimation(_type);
		
	}
	
	/// <summary>
	/// Picks the effect and sound from the tile's current type; types other than these five play
	/// nothing.
	/// </summary>
	private void ShowTileDestroyAnimation(ETileType _afterType)
	{
		if(type == ETileType.Wire)
		{
			effectMgr.ShowEffect(effectMgr.removeWire, gameObject.transform.localPosition, 0);
			SoundManager.playGameSceneSound(EGameSceneSound.ObstacleWeb);
		}
		if(type == ETileType.Virus)
		{
			effectMgr.ShowEffect(effectMgr.breakVirus, gameObject.transform.localPosition, 0);
			SoundManager.playGameSceneSound(EGameSceneSound.ObstacleFlower);
		}
		if(type == ETileType.WeakVirus)
		{
			effectMgr.ShowEffect(effectMgr.breakWeakVirus, gameObject.transform.localPosition, 0);
			SoundManager.playGameSceneSound(EGameSceneSound.ObstacleFlower);
		}
		if(type == ETileType.Rock)
		{
			effectMgr.ShowEffect(effectMgr.rock, gameObject.transform.localPosition, 0);
			SoundManager.playGameSceneSound(EGameSceneSound.ObstacleStone);
		}
		if(type == ETileType.TimeBomb)
		{
			effectMgr.ShowEffect(effectMgr.rock, gameObject.transform.localPosition, 0);
			SoundManager.playGameSceneSound(EGameSceneSound.ItemBomb);
		}
	}
	public void OnTileDestroy()
	{
		ShowTileDestroyAnimation(ETileType.Normal);
	}

	void playObsEffect(string _src)
	{
		EffectManager.Instance.playManualEffect(gameObject.transform.localPosition, _src);
	}
	
	/// <summary>
	/// Attaches a glow particle as a child of the tile when the type is explosive, or when it is a
	/// time bomb whose countdown is below 3 (for example 2); otherwise an existing glow is
	/// destroyed. Ignition growth follows.
	/// </summary>
	private void tileSettingAnimation(ETileType _type)
	{
		animationActivated = true;
		//when type is explosive, effect attached particle
		if( this.isTileExplosive && tileEffect == null)
		{
			tileEffect = effectMgr.ShowEffect(effectMgr.comboOnEffect, Vector3.zero, true, true, gameObject, 0);
		}
		else if(_type == ETileType.TimeBomb && tileEffect == null && this.TimeBombCountdown < 3)
		{
			tileEffect = effectMgr.ShowEffect(effectMgr.comboOnEffect, Vector3.zero, true, true, gameObject, 0);
		}
		else if(tileEffect != null)
		{
			Destroy (tileEffect.gameObject);			
		}
		
		if(mIgnited)
		{
			tileBiggerAnimation();
		}
		else
		{
			animationActivated = false;
		}
	}
	
	/// <summary>
	/// Restores the sprite to base size, then, while animationActivated holds, tweens it to 1.36 ×
	/// power. The tween's completion calls this method again, so the sprite snaps back and grows
	/// repeatedly until the flag is cleared. Power 1 gives 1.36× in 0.28 s; power 4 gives 5.44× in
	/// 0.56 s.
	/// </summary>
	private void tileBiggerAnimation()
	{
		int width = GameManager.Instance.tileWidth;
		int height = GameManager.Instance.tileHeight;
		tSprite.width = width;
		tSprite.height = height;
		if(!animationActivated){
			return;
		}
		float power = mBombPower;
		float expandTo = 1.36f * power;
		float growTime = 0.28f * Mathf.Sqrt(power);
		
		float growWidth = width * expandTo;
		float growHeight = height * expandTo;
		
		TweenSize ts = TweenSize.Begin(tSprite, growTime, (int)growWidth, (int)growHeight);
		ts.method = UITweener.Method.EaseIn;
		// The tween calls its callback by method name on eventReceiver, so the delegate is used
		// only to obtain the name.
		ts.callWhenFinished = new System.Action(this.tileBiggerAnimation).Method.Name;
		ts.eventReceiver = gameObject;
	}
	
	/// <summary>
	/// Negative values are ignored; a decrease, for example 3 to 2 on a Rock, plays the current
	/// type's removal effect before the obstacle sprite is redrawn for the new count.
	/// </summary>
	public int tileCount
	{
		get{return mTileCount;}
		set{
			if( value >= 0 )
			{
				if( this.mTileCount > value )
				{
					this.ShowTileDestroyAnimation(type);
				}
				mTileCount = value;
				ResetSprites();
			}
		}
	}
	
	/// <summary>
	/// Does nothing when no type is saved; otherwise restores it through SetTileType, whose checks
	/// still apply, and clears the saved value.
	/// </summary>
	public void setTileSavedType()
	{
		if(savedType == ETileType.Invalid)
			return;
		SetTileType(savedType);
		savedType = ETileType.Invalid;
	}
	public void saveTileType()
	{
		savedType = type;
	}
	public void saveTileTypeForce(ETileType _type)
	{
		savedType = _type;
	}
	public ETileType savedTileType{
		get{
			return savedType;
		}
	}
	
	public int bombPower
	{
		set{mBombPower = value;}
		get{return mBombPower;}
	}

	public bool isBombSquare
	{
		get{ return mIsBombSquare; }
		set{ mIsBombSquare = value;	}
	}
	
	/// <summary>
	/// Reads -1 unless the type is BLOCK. The setter stores the id before calling SetTileType so
	/// its BLOCK check passes; negative values are only logged.
	/// </summary>
	public int BlockID {
		get	{
			if(type != ETileType.BLOCK)
				return -1;
			else
				return mBlockID;
		}
		set	{
			if( value >= 0 )
			{
				CGLog.Normal("SET BLOCK ID : " + value);
				this.mBlockID = value;
				this.SetTileType(ETileType.BLOCK);
			}
			else
			{
				CGLog.Error("Check Value Again : " + value);
			}
		}
	}

	/// <summary>
	/// Zero or less removes the component and reverts to Normal. A positive id creates a component
	/// with count 1 only when none exists; if one exists, the value is ignored. The component is
	/// created before SetTileType so its DWARF check passes.
	/// </summary>
	public int DwarfID
	{
		get{
			if(dwarfComponent == null)
				return 0;
			return dwarfComponent.dwarfID;
		}
		set{
			if(value <= 0)
			{
				Destroy (dwarfComponent);
				SetTileType(ETileType.Normal);
			}
			else if(value > 0 && dwarfComponent == null)
			{
				dwarfComponent = gameObject.AddComponent<TileDwarfComponent>();
				dwarfComponent.dwarfCount = 1;
				dwarfComponent.dwarfID = value;
				SetTileType(value > 0 ? ETileType.DWARF : ETileType.ClosedCrown);
			}
		}
	}
	
	public int DwarfCount
	{
		// Reads 0 unless the type is DWARF.
		get{
			if(type != ETileType.DWARF)
				return 0;
			return dwarfComponent.dwarfCount;
		}
		set{
			if(dwarfComponent != null)
			{
				dwarfComponent.dwarfCount = value;
				this.ResetSprites();
			}
			else
				CGLog.Warning ("CANNOT FIND DWARF COMPONENT");
		}
	}

	
	// for ignite
	public bool ignited {
		get{ 
			return mIgnited; 
		}		
		// Setting true only tweens if animationActivated is already true, which
		// tileSettingAnimation sets. Setting false clears the flag so a running growth loop ends
		// at its next completion.
		set{ 
			CGLog.Normal("IGNITE SETTING " + value);
			mIgnited = value; 
			if(mIgnited)
			{
				tileBiggerAnimation();
			}
			else
			{
				animationActivated = false;
			}
		}

	}
	
	
	public void SetTileColor (ETileColor _color)
	{
		color = _color;
		ResetSprites();
	}

	public bool isProtected {
		get {
			return mIsProtected;
		}
		set {
			mIsProtected = value;
		}
	}
	
	public void SetTilePosition (int _row, int _col) {
		SetTilePosition(_row, _col, true);
	}
	/// <summary>
	/// With _actual false, only the grid coordinates change and the transform stays where it is.
	/// </summary>
	public void SetTilePosition (int _row, int _col, bool _actual) {
		if(_actual)
		{
			this.transform.localPosition = Utility.PositionWithRowNCol(_row, _col);
		}
		SetRowNCol(_row, _col);
	}
	public void SetRowNCol(int _row, int _col)
	{
		this.row = _row;
		this.col = _col;
	}
	
	/// <summary>
	/// _xValue is added to row and _yValue to col. In a hold area the result wraps by one board
	/// length; for example, on 8 rows, row 7 + 1 becomes 0 and row 0 − 1 becomes 7. The object is
	/// renamed "row,col".
	/// </summary>
	public void moveTile(int _xValue, int _yValue, bool _isHoldArea)
	{
		row += _xValue;
		col += _yValue;
		if(_isHoldArea)
		{
			int maxRow = GameManager.mapData.getRow();
			int maxCol = GameManager.mapData.getCol();

			if (row < 0) row += maxRow;
			else if (row >= maxRow) row -= maxRow;

			if (col < 0) col += maxCol;
			else if (col >= maxCol) col -= maxCol;
		}
		this.name = row.ToString() + "," + col.ToString();
	}
	
	/// <summary>
	/// Reads the mean of R, G and B; writing 0.5 sets the color to (0.5, 0.5, 0.5) and keeps the
	/// current alpha.
	/// </summary>
	public float black
	{
		get{
			Color color = this.tSprite.color;
			return (color.r + color.g + color.b) / 3;
		}
		set{
			tSprite.color = new Color(value, value, value, this.tSprite.alpha);
		}
	}
	
	float scaleFactor;
	/// <summary>
	/// Offsets are in tiles. The tile first snaps to the position of its current row and col, which
	/// this method does not change. Linear moves tween for 0.14 s on a diagonal or for dragTime on
	/// a straight line; other moves step in Update.
	/// </summary>
	public void readyToMove(int _horValue, int _verValue, bool _isSwitch, bool _isLinear, int _depthFromBottom)
	{
		if( mIsMoving )
		{
			return;
		}
		
		// Registered before the zero-distance case below, so its immediate endMove still has a
		// matching registration.
		GameManager.Instance.addMovingTileCount(this);
		
		this.isLinearMove = _isLinear;
		this.isSwitch = _isSwitch;
		
		base.gameObject.transform.localPosition = Utility.PositionWithRowNCol(row, col);
		
		movingStartPosition = base.gameObject.transform.localPosition;

		Vector3 gameTileSize = GameManager.Instance.GetTileSize();
		Vector3 movingDelta = new Vector3(_horValue * gameTileSize.x, _verValue * gameTileSize.y, 0);
		movingEndPosition = base.gameObject.transform.localPosition + movingDelta;

		if( this.isLinearMove )
		{
			float duration = 0.14f;
			if(_horValue == 0 || _verValue == 0)
				duration = TimeManager.sharedManager.dragTime;
			TweenPosition tp = TweenPosition.Begin( base.gameObject, duration, movingEndPosition );
			tp.method = UITweener.Method.Linear;
			tp.callWhenFinished = new System.Action(this.endMove).Method.Name;
			tp.eventReceiver = gameObject;
			xDirection = yDirection = 0;
		}
		else
		{
			// Integer division yields the sign: −3 / 3 = −1.
			xDirection = (_horValue == 0 ? 0 : _horValue / Mathf.Abs(_horValue));
			yDirection = (_verValue == 0 ? 0 : _verValue / Mathf.Abs(_verValue));
			if(xDirection == 0 && yDirection == 0) { endMove(); return; }
			else currentVelocity = minVelocity;
		}

		mIsMoving = true;
		
		// Fallback that ends the move after 2 seconds; endMove cancels it when the move finishes
		// normally.
		Invoke("endMove", 2);
	}

	/// <summary>
	/// Drives only non-linear moves. On arrival it either starts a bounce and zeroes the direction,
	/// so Update stops stepping while the tween runs and mIsMoving stays true until bounceMoveBack
	/// calls endMove, or it ends the move.
	/// </summary>
	void Update () {
		if(mIsMoving && (xDirection != 0 || yDirection != 0) && !isLinearMove)
		{
			if(base.gameObject.transform.localPosition == movingEndPosition)
			{
				if(bounceMoveUp()) xDirection = yDirection = 0;
				else endMove();
			}
			else
			{
				float dTime = Time.deltaTime;
				Vector3 movingStep = new Vector3(currentVelocity * dTime * xDirection, currentVelocity * dTime * yDirection, 0);
				Vector3 newPosition = base.gameObject.transform.localPosition + movingStep;
				// Multiplying by the direction lets one comparison clamp overshoot either way;
				// moving left, x = −50 against an end of −40 gives 50 > 40, so x is clamped to
				// −40.
				if(newPosition.x * xDirection > movingEndPosition.x * xDirection)
					newPosition.x = movingEndPosition.x;
				if(newPosition.y * yDirection > movingEndPosition.y * yDirection)
					newPosition.y = movingEndPosition.y;
				
				base.gameObject.transform.localPosition = newPosition;

				if(currentVelocity < maxVelocity)
				{
					currentVelocity += acceleration;
					if(currentVelocity > maxVelocity)
						currentVelocity = maxVelocity;
				}
			}
		}
	}
	
	#region ##### For Effect
	
	#region For Tile Removal
	
	public void eachTileAnimation()
	{
		eachTileAnimation(false, true);
	}
	
	/// <summary>
	/// Shrinks to 0.005 scale over 0.29 s, then sets alpha 0 in the completion callback; the
	/// removal effect plays unless disabled.
	/// </summary>
	public void eachTileAnimation(bool _decayed, bool _playRemoveAnimation = true)
	{
		TweenScale ts = TweenScale.Begin(this.gameObject, eachTileAniTime, new Vector3(0.005f, 0.005f, 1));
		ts.method = UITweener.Method.EaseInOut;
		ts.steeperCurves = true;
		ts.callWhenFinished = new System.Action(this.eachTileAnimationEnded).Method.Name;
		ts.eventReceiver = gameObject;
		
		if(_playRemoveAnimation)
			OnTileDestroy();
	}
	
	private void eachTileAnimationEnded()
	{
		tileAlpha = 0.0f;
	}
	
	public static float eachTileAniTime{
		get{
			return 0.29f;
		}
	}
	
	/// <summary>
	/// Undoes only the scale; the alpha set by eachTileAnimationEnded is left as it is.
	/// </summary>
	public void restoreFromTileAnimation()
	{
		TweenScale ts = gameObject.GetComponent<TweenScale>();
		if(ts != null)
			Destroy(ts);
		
		gameObject.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Forces full alpha first so the 0.35 s fade starts opaque; the obstacle sprite fades only if
	/// it is visible.
	/// </summary>
	public void fadeOut()
	{
		OnTileDestroy();
		tileAlpha = 1.0f;
		TweenAlpha.Begin(tSprite.gameObject, fadeOutTime, 0);
		if(oSprite.alpha > 0)
		{
			TweenAlpha.Begin(oSprite.gameObject, fadeOutTime, 0);
		}
	}
	#endregion
	
	/// <summary>
	/// Types numbered 101 to 200 are drawn on the obstacle sprite; setting alpha for them hides the
	/// tile sprite, except for Wire, where the tile sprite's alpha is left unchanged. The dwarf
	/// component follows the value.
	/// </summary>
	public float tileAlpha{
		get{
			if((int)type > 100 && (int)type < 201)
				return oSprite.alpha;
			else
				return tSprite.alpha;
		}
		set{
			if(dwarfComponent != null)
				dwarfComponent.alpha = value;
			if((int)type > 100 && (int)type < 201)
			{
				oSprite.alpha = value;
				if(this.type != ETileType.Wire)
					tSprite.alpha = 0.0f;
			}
			else
			{
				tSprite.alpha = value;
			}
		}
	}
	
	public void saveTilePrevPosition()
	{
		prevRow = row;
		prevCol = col;
	}
	/// <summary>
	/// readyToMove snaps to the current row and col, so those must still hold the current cell when
	/// it is called; they are restored afterwards. From a saved (2,3) at current (2,4), the offsets
	/// are 0 and −1.
	/// </summary>
	public void moveTileBack()
	{
		int horValue = prevRow - this.row;
		int verValue = prevCol - this.col;
		readyToMove(horValue, verValue, true, true, 0);
		this.row = prevRow;
		this.col = prevCol;
	}
	
	/// <summary>
	/// True starts a repeating pulse; false tweens back to scale 1 over 0.59 s.
	/// </summary>
	public void setGrowingBigger(bool _value)
	{
		growingBigger = _value;
		if(_value)
			biggerAnimation();
		else
			TweenScale.Begin(this.gameObject, this.bombScaleTime, Vector3.one);
	}
	
	public bool isAimed{
		get{return growingBigger;}
	}
	
	/// <summary>
	/// Snaps to scale 1, then tweens to 1.35; completion calls this method again while
	/// growingBigger holds.
	/// </summary>
	private void biggerAnimation()
	{
		gameObject.transform.localScale = Vector3.one;
		if(!growingBigger)
			return;
		
		Vector3 targetScale = new Vector3(bombScaleValue, bombScaleValue, 1);
		TweenScale ts = TweenScale.Begin(this.gameObject, bombScaleTime, targetScale);
		ts.callWhenFinished = new System.Action(this.biggerAnimation).Method.Name;
		ts.eventReceiver = gameObject;
	}
	
	/// <summary>
	/// A bounce happens only when velocity × 0.00011 exceeds 0.12, that is, above about 1091. At
	/// 1900: 0.209 − 0.12 = 0.089, × 2.9 ≈ 0.258 tile back against the direction of travel over
	/// about 0.085 s, then bounceMoveBack returns over about 0.052 s.
	/// </summary>
	public bool bounceMoveUp()
	{
		Vector3 gameTileSize = GameManager.Instance.GetTileSize();
		bounceValue = currentVelocity * 0.00011f - 0.12f;
		if(bounceValue <= 0) return false;
		bounceValue *= 2.9f;
		float bounceSpaceX = gameTileSize.x * bounceValue * xDirection * -1;
		float bounceSpaceY = gameTileSize.y * bounceValue * yDirection * -1;
		Vector3 bounceMovingEndPosition = movingEndPosition + new Vector3(bounceSpaceX, bounceSpaceY, 0);
		float duration = 0.33f * bounceValue;
		TweenPosition tp = TweenPosition.Begin( base.gameObject, duration, bounceMovingEndPosition );
		
		tp.eventReceiver = gameObject;
		tp.callWhenFinished = new System.Action(this.bounceMoveBack).Method.Name;
		tp.method = UITweener.Method.EaseOut;
		tp.steeperCurves = true;
		
		return true;
	}
	
	private void bounceMoveBack()
	{
		Vector3 targetPosition = movingEndPosition;
		float duration = 0.2f *  bounceValue;
		TweenPosition tp = TweenPosition.Begin( base.gameObject, duration, targetPosition);
		
		tp.eventReceiver = gameObject;
		tp.callWhenFinished = new System.Action(this.endMove).Method.Name;
		tp.method = UITweener.Method.EaseIn;
		tp.steeperCurves = true;
	}
	
	/// <summary>
	/// Cancels the fallback, resets speed and direction, snaps exactly to the target (including
	/// when the fallback fires mid-move), and reports to GameManager.
	/// </summary>
	private void endMove()
	{
		CancelInvoke("endMove");
		
		mIsMoving = false;
		
		currentVelocity = minVelocity;
		xDirection = yDirection = 0;
		
		base.gameObject.transform.localPosition = movingEndPosition;
		
		GameManager.Instance.endTileMoving (this);
	}
	 
	/// <summary>
	/// Any value other than Horizontal or Vertical is replaced by a random integer, 1 or 2 (the
	/// upper bound is exclusive), cast to the enum.
	/// </summary>
	public void setDirectionForBomb(EMovingDirection _d)
	{
		directionForBomb = _d;
		if(_d != EMovingDirection.Horizontal && _d != EMovingDirection.Vertical)
		{
			directionForBomb = (EMovingDirection)Random.Range(1,3);
		}
	}

	#endregion
	
	#region For Obstacle

	public ETileType setTileTreasureOpen(bool _endingGame)
	{
		CGLog.Warning("DISABLED METHOD");
		return ETileType.Normal;
	}

	#region For Dwarf
	public ETileType obtainBonus()
	{
		return this.getTileType();
	}
	#endregion
	#endregion

	/// <summary>
	/// Duplicates are rejected and the aimed tile always accepts. Otherwise a mirrored tile accepts
	/// up to its shadow count, a dwarf up to count + 1 (3 for count 2), and any other tile only one
	/// object.
	/// </summary>
	public bool AddAnimationObjList(TileAnimationObject obj)
	{
		if(playableAnimationObjectList.Contains(obj))
			return false;

		int shadowCount = mirrorManager.GetShadowCount(this);
		if(this == obj.aimingTile)
		{
			playableAnimationObjectList.Add(obj);
			return true;
		}

		if(shadowCount > 0)
		{
			if(playableAnimationObjectList.Count < shadowCount)
			{
				playableAnimationObjectList.Add(obj);
				return true;
			}
		}
		else if(type == ETileType.DWARF)
		{
			if(playableAnimationObjectList.Count < DwarfCount + 1)
			{
				playableAnimationObjectList.Add(obj);
				return true;
			}
		}
		else if(playableAnimationObjectList.Count == 0)
		{
			playableAnimationObjectList.Add(obj);
			return true;
		}
		return false;
	}
	

	public string src {
		get{ 
			return tSprite.spriteName;
		}
	}

	#region Decay
	public bool decayed {
		get{
			return mDecayed;
		}
		// True adds or reuses the decay animation component and starts it with the current color;
		// false removes it. The redraw then uses the new flag.
		set{
			TileDecayAnimation tda = this.gameObject.GetComponent<TileDecayAnimation>();
			if(value)
			{
				if(tda == null)
					tda = this.gameObject.AddComponent<TileDecayAnimation>();
				tda.startAnimation(this.color);
			}
			else
			{
				if(tda != null)
					Destroy(tda);
			}
			mDecayed = value;
			ResetSprites();
		}
	}
	#endregion
	
	/// <summary>
	/// Any direction other than Invalid adds or reuses the component; Invalid destroys it. A set
	/// direction makes IsTileCanBeMatched false.
	/// </summary>
	public EGravityDirection gravityDirection {
		get {
			if(gravityTileComp == null)
				return EGravityDirection.Invalid;
			else
				return gravityTileComp.direction;
		}
		set {
			if(value != EGravityDirection.Invalid)
			{
				if(gravityTileComp == null)
					gravityTileComp = gameObject.AddComponent<GravityChangeTile>();
				gravityTileComp.setDirection(value);
			}
			else
			{
				if(gravityTileComp != null)
					Destroy(gravityTileComp);
			}
		}
	}

	/// <summary>
	/// Reads -1 without the component; writes require gravityDirection to be set first.
	/// </summary>
	public int gravityCount
	{
		get{
			if(gravityTileComp == null) return -1;
			else return gravityTileComp.restCount;
		}
		set{
			if(gravityTileComp == null)
				CGLog.Warning("gravityDirection first");
			else
				gravityTileComp.restCount = value;
		}
	}
	
	void OnDestroy()
	{
		Destroy(tSprite.gameObject);
		Destroy(oSprite.gameObject);
	}

	public void addDepth(int _depth)
	{
		tSprite.depth += _depth;
		oSprite.depth += _depth;
		if(dwarfComponent != null)
			dwarfComponent.addDepth(_depth);
	}
	
	public ETileType getTileType() {
		return type;
	}

	public ETileColor getTileColor() {
		return color;
	}

	public int getRow() {
		return row;
	}

	public int getCol() {
		return col;
	}

	public bool isMoving {
		get {
			return mIsMoving;
		}
	}

	public EMovingDirection getDirectionForBomb()
	{
		return directionForBomb;
	}
	
	
	#region For TimeBomb & Dwarf
	/// <summary>
	/// Same pattern as DwarfID: zero or less reverts to Normal, and a positive id creates a
	/// component with countdown 5 only if none exists.
	/// </summary>
	public int TimeBombID
	{
		get{
			if(timeBombComponent == null)
				return 0;
			return timeBombComponent.timeBombID;
		}
		set{
			if(value <= 0)
			{
				Destroy (timeBombComponent);
				SetTileType(ETileType.Normal);
			}
			else if(value > 0 && timeBombComponent == null)
			{
				timeBombComponent = gameObject.AddComponent<TileTimeBombComponent>();
				timeBombComponent.countdown = 5;
				timeBombComponent.timeBombID = value;
				SetTileType(ETileType.TimeBomb);
			}
		}
	}
	
	/// <summary>
	/// Reads 0 unless the type is TimeBomb. Setting redraws and reruns tileSettingAnimation, so the
	/// glow appears once the countdown drops below 3.
	/// </summary>
	public int TimeBombCountdown
	{
		get{
			if(type != ETileType.TimeBomb)
				return 0;
			return timeBombComponent.countdown;
		}
		set{
			if(timeBombComponent != null)
			{
				timeBombComponent.countdown = value;
				ResetSprites();
				tileSettingAnimation(ETileType.TimeBomb);
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Mirror_Target can be removed; Mirror_Disabled cannot.
	/// </summary>
	public bool isTileCanBeRemoved
	{
		get{
			if(this.BlockID >= 0)
				return false;
			else if (type == ETileType.Metal)
				return false;
			else if (type == ETileType.Torch)
				return false;
			else if (type == ETileType.BLOCK)
				return false;		
			else if (IsTileMirror && type != ETileType.Mirror_Target)
				return false;
			else return true;
		}
	}
	
	/// <summary>
	/// Fixed obstacles, dwarf and crown tiles, treasure and mirrors stay in place when tiles fall.
	/// </summary>
	public bool isTileCanBeMoveDown
	{
		get{
			if (type == ETileType.Metal)
				return false;
			else if (type == ETileType.Rock)
				return false;
			else if (type == ETileType.Wire)
				return false;
			else if (type == ETileType.Virus)
				return false;
			else if (type == ETileType.WeakVirus)
				return false;
			else if (type == ETileType.DWARF || type == ETileType.ClosedCrown)
				return false;
			else if (type == ETileType.Treasure)
				return false;
			else if (IsTileMirror)
				return false;
			else return true;
		}
	}

	/// <summary>
	/// Wire is exempt from the fall check but is still tested by the later checks; bombs strictly
	/// between __Bomb_Start__ and VerticalBomb, crystals, explosives and gravity-changing tiles
	/// never match.
	/// </summary>
	public bool IsTileCanBeMatched
	{
		get{
			if( gravityDirection != EGravityDirection.Invalid )
				return false;
			else if(!isTileCanBeMoveDown && type != ETileType.Wire)
				return false;
			else if (type == ETileType.BLOCK)
				return false;
			else if (type == ETileType.Garbage)
				return false;
			else if (type == ETileType.Torch)
				return false;
			else if (type == ETileType.Treasure)
				return false;
			else if ((int)type > (int)ETileType.__Bomb_Start__ && (int)type < (int)ETileType.VerticalBomb)
				return false;
			else if (crystalOpenType != ETileType.Invalid)
				return false;
			else if (isTileExplosive)
				return false;
			else if (IsTileMirror)
				return false;
			else return true;
		}
	}

	public bool IsTileMirror
	{
		get{
			if (type == ETileType.Mirror_Target)
				return true;
			else if (type == ETileType.Mirror_Disabled)
				return true;
			else
				return false;
		}
	}
	
	/// <summary>
	/// Maps each crystal type to the obstacle it holds; every other type gives Invalid.
	/// </summary>
	public ETileType crystalOpenType
	{
		get{
			if( type == ETileType.Crystal )
				return ETileType.Wire;
			else if( type == ETileType.CrystalVirus )
				return ETileType.Virus;
			else if( type == ETileType.CrystalWeakVirus )
				return ETileType.WeakVirus;
			else
				return ETileType.Invalid;
		}
	}
	
	public bool isTileCanBeNearBroken
	{
		get{
			if (type == ETileType.Rock)
				return true;
			else if (type == ETileType.Virus)
				return true;
			else if (type == ETileType.WeakVirus)
				return true;
			else if (type == ETileType.Mirror_Target)
				return true;
			else
				return false;
		}
	}
	
	/// <summary>
	/// Only types strictly between __Bomb_Start__ and VerticalBomb qualify.
	/// </summary>
	public bool isTileBombCanShoot(bool _hasOwnerShip = true)
	{
		if((int)type <= (int)ETileType.__Bomb_Start__)
			return false;
		else if((int)type >= (int)ETileType.VerticalBomb)
			return false;

		if(_hasOwnerShip == false)
			return true;
		else //_hasOwnerShip == true
			return true;
	}
	
	public bool isOthersBomb
	{
		get{
			if(isTileBombCanShoot(false) && !isTileBombCanShoot(true))
				return true;
			else
				return false;
		}
	}
	
	/// <summary>
	/// True for types strictly between the two markers; this drives the glow in
	/// tileSettingAnimation and excludes the tile from matching.
	/// </summary>
	public bool isTileExplosive
	{
		get
		{
			if((int)type > (int)ETileType.__Explosive_Start__ && (int)type < (int)ETileType.Explosive_SmallBomb)
				return true;
			return false;
		}
	}
}
