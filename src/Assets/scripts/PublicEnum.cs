// 게임 공용 enum
public enum ETileType
{
	/// <summary>
	/// Negative values sit below Normal, which is 0, so default(ETileType) and any unset field read
	/// as Normal rather than Invalid or Empty.
	/// </summary>
	EmptyOnStart = -3,
	Empty = -2,
	Invalid = -1,
	
	Normal = 0,
	/// <summary>
	/// Basic and TypeOf_NormalTile share Normal's value 0, so they cannot be separate case labels
	/// in one switch, and ToString on 0 may give any of the three names.
	/// </summary>
	Basic = Normal,
	TypeOf_NormalTile = Normal,
	Normal_SameColor = 1,
	
	// 쏠 수 있는 폭탄 3..6
	__Bomb_Start__ = 2,
	/// <summary>
	/// Bomb_Invalid and ColorCount are both 2, and the bomb kinds proper start with Bomb_M4 at 3.
	/// </summary>
	Bomb_Invalid = __Bomb_Start__,
	ColorCount = __Bomb_Start__,
	Bomb_M4 = 3,
	Bomb_M5,
	Bomb_M6,
	Bomb_Clear,
	/// <summary>
	/// Bomb_L4 sets the count to 7, a value it shares with VerticalBomb. Cross through
	/// Indestructible then take 8..14, ending just below __Explosive_Start__ at 15.
	/// </summary>
	Bomb_L4 = 7,
	VerticalBomb = Bomb_L4,
	Bomb_Cross,
	Bomb_Edge,
	Bomb_BigM4,
	Bomb_BigM6,
	Bomb_BiggerM6,
	Bomb_Special,
	Indestructible,
	
	// 폭단 16..22
	__Explosive_Start__ = 15,
	Special = __Explosive_Start__,
	/// <summary>
	/// BombRocket_Horizontal, BombRocket_Vertical and Explosive_Hor are all 16, so the value alone
	/// cannot tell a horizontal rocket from a vertical one. Explosive_Ver follows at 17.
	/// </summary>
	BombRocket_Horizontal = 16,
	BombRocket_Vertical = 16,
	Explosive_Hor = 16,
	Explosive_Ver,
	Explosive_CrossDiagonal,
	Explosive_Chess,
	Explosive_3COMBO,
	Explosive_5COMBO,
	Explosive_7COMBO,
	/// <summary>
	/// Explosive_SmallBomb is 23, and BigBomb, AllBomb and Line_ForTreasure take 24..26.
	/// </summary>
	Explosive_SmallBomb,
	Explosive_BigBomb,
	Explosive_AllBomb,
	Explosive_Line_ForTreasure,
	/// <summary>
	/// Bomb3x3 and BombBox_9x9 are both other names for Explosive_SmallBomb, 23.
	/// </summary>
	Bomb3x3 = Explosive_SmallBomb,
	BombBox_9x9 = Explosive_SmallBomb,
	/// <summary>
	/// Bomb_C1..Bomb_C6 take 29..34, and no member holds 27 or 28.
	/// </summary>
	Bomb_C1 = 29,
	Bomb_C2,
	Bomb_C3,
	Bomb_C4,
	Bomb_C5,
	Bomb_C6,
	
	/// <summary>
	/// ItemBoxMin and __Item_Start__ are 40 and ItemBoxMax is 46, so the five kinds from Treasure
	/// (41) to MoneyBag_10000 (45) lie strictly between them.
	/// </summary>
	__Item_Start__ = 40,
	ItemBoxMin = __Item_Start__,
	Treasure,
	Gem,
	Coin,
	MoneyBag_50,
	MoneyBag_10000,
	ItemBoxMax,
	
	/// <summary>
	/// BLOCK starts at 50, and the kinds after it run to Mirror_Disabled at 59.
	/// </summary>
	BLOCK = 50,
	DWARF,
	ClosedCrown,
	TimeBomb,
	Garbage,
	Monster,
	Torch,
	Metal,
	Mirror_Target,
	Mirror_Disabled,
	
	// 장애물 101..200 (sprite obs_<int>)
	Rock = 101,
	/// <summary>
	/// Values continue from Rock, so Wire is 102 and CrystalWeakVirus is 107, which gives sprite
	/// names obs_102 and obs_107.
	/// </summary>
	Wire,
	Virus,
	WeakVirus,
	Crystal,
	CrystalVirus,
	CrystalWeakVirus,
}

public enum ETileColor
{
	Invalid = -1,
	/// <summary>
	/// Red is 0, so default(ETileColor) is Red, not Invalid. The six plain colours are 0..5.
	/// </summary>
	Red = 0,
	Green,
	Blue,
	Yellow,
	Orange,
	Purple,
	Rainbow,
	Shadow,
	/// <summary>
	/// CountOf_ETileColor is 8, counting Rainbow and Shadow as well as the six plain colours.
	/// ETileColorNone, 9, lies past it.
	/// </summary>
	CountOf_ETileColor,
	ETileColorNone,
}

public enum ETileStatus
{
	Blocked = -3,
	Boundary = -2,
	Empty = -1,
	Normal = 0,
	// 1..4 : 지워질 타일 (EMovingDirection)
	WillBeShuffled = 10,
}

public enum EMovingDirection
{
	/// <summary>
	/// Horizontal (1) and Vertical (2) are separate bits and Both is their OR, 3. Neutral (4) is a
	/// third bit.
	/// </summary>
	Horizontal = 1,
	Vertical = 2,
	Both = 3,
	Neutral = 4,
}

public enum ETileActionType
{
	Check,
	Uncheck,
	Add,
	Swap,
	Remove,
	RemoveRecursive,
}

public enum EItemType
{
	Invalid = -1,
	
	// 게임 전 아이템 0..6
	BGame_M4 = 0,
	BGame_M5,
	BGame_M6,
	BGame_7Combo,
	BGame_RandomBomb,
	BGame_RemoveOneColorPermanant,
	BGame_AddMoveCount,
	BGame_8Combo,
	
	// 게임 중 아이템 100..106
	InGame_M5 = 100,
	InGame_M6,
	InGame_8Combo,
	InGame_RemoveOneArea,
	InGame_RemoveAreas,
	InGame_Shuffle,
	InGame_BombShuffle,
	/// <summary>
	/// InGame_AddRange, InGame_DeactivateVirus and InGame_FreezeGravity take 107..109.
	/// </summary>
	InGame_AddRange,
	InGame_DeactivateVirus,
	InGame_FreezeGravity,
	
	// 게임 후 아이템
	IncreaseMoney = 115,
}

public enum EItemKindType
{
	BeforeGame = 0,
	/// <summary>
	/// Booster is another name for BeforeGame, 0.
	/// </summary>
	Booster = BeforeGame,
	InGame = 1,
	AfterGame = 2,
}

public enum EItemStatus
{
	NotThere,
	Stocked,
	Ready,
	Used,
}

public enum EEtcItemType
{
	AddMoreMoveWhenFail,
	AddMoreTimeWhenFail,
}

public enum EItemSideUIType
{
	MapItem = 0,
	GameItem = 1,
	/// <summary>
	/// BeforeGame and InGame share the values of MapItem (0) and GameItem (1).
	/// </summary>
	BeforeGame = MapItem,
	InGame = GameItem,
}

public enum EItemSideUISceneType
{
	Map,
	Game,
}

public enum EGameStatus
{
	/// <summary>
	/// Appearing is 0, so default(EGameStatus) reads as Appearing.
	/// </summary>
	Appearing,
	Starting,
	Stopped,
	Moving,
	Adjusting,
	Scoring,
	Aiming,
	ReadyAiming,
	Animating,
	Attacking,
	Shuffling,
	TouchItemUsing,
	ItemAnimating,
}

public enum EGameEndingStatus
{
	NotEnded,
	Failed,
	Succeeded_Initial,
	Succeeded_Explosive,
}

public enum EGameFailType
{
	None,
	BeatenByBoss,
	OverShuffled,
	TimeBombCountdownEnded,
}

public enum EGameSuccessType
{
	None = -1,
	// int = TargetObjectManager.targetObjects 의 index
	OverScore = 0,
	KillEveryMonster,
	ShootDwarf,
	AchieveMission,
	GatherMarble,
	BreakMirror,
	AchieveScore,
}

public enum EGameClearedStatus
{
	NotCleared,
	Finished,
	ClearedNormal,
	ClearedBoss,
}

public enum EGameEntranceType
{
	LatestStageOnMap,
	AlreadyCleared,
	RetryAlreadyCleared,
}

public enum EStageType
{
	Normal,
	WickedStage,
}

public enum EAlienStatus
{
	Normal,
	NotExist,
}

public enum EScoreAddType
{
	Invalid = -1,
	Match3,
	Match4,
	Match5,
	Match6,
	Match6Big,
	ShootM4,
	ShootM5,
	ShootM6,
	ShootM6Big,
	BombHit,
	BombM5Hit,
	BombM6BigHit,
	ExpLineShoot,
	ExpCrossShoot,
	ExpDiagShoot,
	ExpCheckShoot,
	BombExplosiveHit,
	Ending_Star_Normal,
	Ending_M4,
	Ending_M5,
	Ending_M6,
	Ending_Nuke,
	Ending_Line,
	Ending_Cross,
	Ending_CrossDiagonal,
	Ending_Check,
	MonsterAttack,
	BasketIn,
	HitDwarf,
	RemoveOil,
	RemoveStone,
	RemoveWire,
}

public enum EGravityDirection
{
	Invalid = -1,
	// 0..3 (GravityManager 에서 % 4)
	Down = 0,
	Up,
	Left,
	Right,
}

public enum EGravityChangeType
{
	NoChange,
	MoveCount,
	BombShoot,
	CrownGet,
	EnemyBombAttack,
	BossAttacked,
	MakeGBlock,
}

public enum EGravityStepChange
{
	NoChange,
	RandomChange,
	ClockWise,
	CounterClockWise,
	UpAndDown,
	LeftAndRight,
	DownStable,
	UpStable,
	LeftStable,
	RightStable,
}

public enum EBossMapStatus
{
	Neutral,
}

public enum EAnimatingType
{
	NoAnimation,
	Laser,
	Rainbow,
	Bomb_Ignite,
	Horizontal,
	Vertical,
	Diagonal,
	Cross,
	BigCross,
	Composition_M4_M5,
	Composition_M5_M6,
	Chess,
	BigBomb,
	Decayed,
}

public enum DataLogType
{
	MapBug,
	BombCompose45,
	BombCompose46,
	BombCompose56,
	BombShootM4,
	BombShootM5,
	BombShootM6,
}

public enum EDepth
{
	BacketMarble = 13,
	Effect = 30,
}

public enum EDragTimeType
{
	NormalDrag,
	AIDrag,
}

public enum ECrosshairType
{
	Disabled,
	Bomb,
}

public enum ETouchStatus
{
	TouchBegan,
	TouchMoving,
	TouchEnded,
}

public enum ETreasureOpenerStatus
{
	Made,
	Moving,
	Complete,
}

public enum EUserMissedType
{
	NotMissed,
	NotReadyAiming,
}

public enum EEffectTextType
{
	ScaleUpFade,
	ScaleUp,
	ScaleDown,
	SlowScaleUp,
}

public enum EEffectSpriteType
{
	Stable,
	FadeOut,
	SlowFadeOut,
	FadeOutAndScale,
	FallDown,
	MoveInAndOut,
}

public enum EEffectAfterMatchType
{
	_ERROR_ = -1,
	Nice,
	Hooray,
	Welldone,
	PartyTime_Ending,
	Success,
	Fail,
}

// int = GameSceneSound.sfxList 의 index
public enum EGameSceneSound
{
	BlockTouch = 0,
	// BlockMatched .. +7 : phase 1..8 매치 사운드
	BlockMatched = 1,
	/// <summary>
	/// BlockDrop is 9, so BlockMatched (1) and the seven values after it keep 1..8 for the eight
	/// match phases, and phase 8 uses index 8.
	/// </summary>
	BlockDrop = 9,
	GetStar,
	ResultStarAppear,
	BossMagic,
	AimNormal,
	AimCombo,
	PopupAppear,
	M4Shoot,
	M5Shoot,
	M6Shoot_1st,
	M6Shoot_2nd,
	CreateM4,
	CreateM5,
	CreateM6,
	CreateBomb,
	TutorialPopupAppear,
	CoinCollection,
	HelpDwarf,
	FreeDwarf,
	CommonButtonClick,
	SettingButtonClick,
	ItemButtonClick,
	ResultFail,
	ResultSuccess,
	GoalComplete,
	ExplosiveAppear,
	ExplosiveShoot,
	Shuffle,
	BossHandAppear,
	DecayEffect,
	PartyTime,
	BarAppear,
	TimeAttack,
	BreakIce,
	ItemBomb,
	ItemPickAxe,
	ObstacleBush,
	ObstacleFlower,
	ObstacleGoldBox,
	ObstacleMirror,
	ObstacleStone,
	ObstacleWeb,
	CHANGE_SPECIAL,
	NO_COMBINE,
	SpikeMakeExplosion,
	VanishSpecial_Bridge,
	ClickSpecial,
}

// int = GameSceneSound.bgmList 의 index
public enum EGameSceneBGM
{
}

// int = MapSceneSound.sfxList 의 index
public enum EMapSceneSound
{
	PopupAppear,
	SettingButtonClick,
	ItemButtonClick,
	CoinUse,
	TicketOpen,
	MapUnlock,
	MirrorAppear,
	BossHandAppear,
	MoveCurrentPosition,
	MoveNewChapterCurrentPosition,
}

// GameDataManager.fileSrcList 순서
public enum ELoadingDataType
{
	/// <summary>
	/// MapData is 0 and TimeBombData is 20. Adding or moving a member shifts every later value, and
	/// with it the list entry that value indexes.
	/// </summary>
	MapData,
	TreasureProb,
	ItemBeforeGame,
	ItemInGame,
	ItemCurrency,
	ItemETC,
	ScoreTable,
	BossData,
	GravityData,
	MarbleData,
	OnMapRewardData,
	ExpTable,
	EtcGameData,
	TicketData,
	AchievementData,
	AchievementExData,
	DailyBonusData,
	TutorialData,
	StageEventData,
	WickedStageMapData,
	TimeBombData,
}

public enum EGameDataLoadingType
{
	InWeb,
	InResource,
}

public enum EGameRewardType
{
}

public enum ETutorialDataType
{
	// int = TileTutorialManager.layerSampleList 의 index
	Dialogue,
	Guide,
	BombMake,
	BombShoot,
}

public enum ETutorialStatus
{
	NotExist,
	Ready,
	Processing,
	Paused,
	Completed,
}

public enum ETutorialFaceType
{
	Normal,
	Smile,
	Sad,
}

public enum ETutorialType
{
}

public enum EDailyBonusType
{
	Coin,
	BGameItem,
	InGameItem,
}

public enum EOnMapRewardType
{
	Money,
	Stamina,
	Item_BeforeGame,
	Item_InGame,
}

public enum EAchievementType
{
	Invalid = -1,
	BlockBust,
	BlockBustInOnePhase,
	Combo,
	MakeM4,
	MakeM5,
	MakeM6,
	MakeBigM6,
	ShuffleInOnePhase,
	UseExplosive,
	UseItem,
	UseCoin,
	UseContinue,
	BuyCoin,
	BuyInAppItem,
	LevelUp,
}

public enum EAchievementRewardType
{
	/// <summary>
	/// Unlike most enums here, Invalid is 0, so default(EAchievementRewardType) is Invalid.
	/// </summary>
	Invalid,
	Coin,
	Live,
}

public enum EEventType
{
	GameStart,
	HighScore,
	Money0Error,
	NotEnoughStamina,
	BuyCoin,
	BuyStamina,
	DailyBonusGet,
	GemPopupAppearAtItem,
	GemPopupAppearAtTicket,
	GemPopupAppearUserClick,
	TicketOpen,
	TicketUnlock,
	ITEM_PURCHASE_UP_MOVE,
	ITEM_PURCHASE_UP_TIME,
}

public enum ETicketUnlockType
{
}

public enum EStageEventType
{
	EventBattle,
	EventReview,
	EventReviewPopup,
	EventWickedStagePopup,
}

public enum EMapPlateStatus
{
	Stopped,
	DataLoading,
	Started,
	MovingNext,
	Zooming,
}

public enum EAutoPositionType
{
	LeftUpperPos,
	RightUpperPos,
	LeftLowerPos,
	CenterXScale,
}

public enum EResetType
{
	MapString,
	HeartString,
}

public enum EConstant
{
	NumberFall,
	NumberToEmpty,
	/// <summary>
	/// Max is 2, the count of the members before it.
	/// </summary>
	Max,
}
