/*
 * Flies coin sprites from a start point to the money display and can credit the money to
 * UserDataManager as each coin lands. An amount is split into Huge, Big and Tiny pieces. Each
 * piece becomes a sprite that tweens to a random midpoint and then to effectDestPosition, with the
 * tween callbacks firstMoveEnded and coinMoveEnded chaining the two legs. coinAniCount and
 * coinMaxAniCount are shared across overlapping calls and detect the last landing, so the sliding
 * money sprite can hide again.
 */
using UnityEngine;

public class MoneyAniManager : MonoBehaviour {

	private static MoneyAniManager singletonInstance;
	
	/// <summary>
	/// Finds the scene's instance on first access; when none exists it logs an error and returns
	/// null.
	/// </summary>
	public static MoneyAniManager instance {
		get	{
			if (singletonInstance == null) {
				singletonInstance = FindObjectOfType( typeof(MoneyAniManager) ) as MoneyAniManager;
				if (singletonInstance == null) {
					Debug.LogError( "Attach MoneyAniManager ANYWHERE" ); 
				}
			}
			return singletonInstance; 
		}
	}

	public UISprite		moneyUISprite;	// 사라졌다 나타났다 하는 UI object
	private Vector3 moneyUIHidePosition;
	private Vector3 moneyUIShowPosition;

	/// <summary>
	/// Target of every coin; stays the zero vector when neither UI object is set.
	/// </summary>
	private Vector3 effectDestPosition;

	public GameObject 	actualMoneyUIObject;	// root에 붙어있는 코인 UI의 root
	private Vector3 animationDest;

	public UIAtlas		atlasForCoin;
	public string		coinSrc = "coin";

	/// <summary>
	/// coinAniCount counts coins that have landed; coinMaxAniCount is how many must land before the
	/// money sprite hides.
	/// </summary>
	private int coinAniCount;
	private int coinMaxAniCount;
	private int coinSaveLeft;	// 애니메이션 후 저장할 남은 코인

	/// <summary>
	/// Value of one sprite of each size; amounts are broken down greedily from Huge to Tiny.
	/// </summary>
	enum EMoneyEffectUnit
	{
		Tiny = 5, Big = 100, Huge = 2000,
	}

	void Awake()
	{
		CGLog.Normal( instance + " START" );
		
		setMoneyUIPosition();
	}

	void setMoneyUIPosition()
	{
		// Sliding mode parks the sprite at half the window width and slides it 95 units left while
		// coins fly; otherwise coins aim at the fixed coin UI's local position.
		if( moneyUISprite != null && moneyUISprite.gameObject.activeSelf ) {
			// x 값을 윈도우 크기로 결정하게 한다.
			Vector2 ws = Utility.WindowSize;

			// 숨은 위치는 UI가 저기 있는게 원칙이므로 그 코드에서 수정할 수 없음..
			this.moneyUIHidePosition = new Vector3(ws.x * 0.5f,
			                                       moneyUISprite.transform.localPosition.y,
			                                       0);
			// 보여줄 위치는 숨은 위치에서 가감하여 계산해낸다
			this.moneyUIShowPosition = moneyUIHidePosition - new Vector3(95,0,0);

			// Coins aim at the midpoint of the two positions, 47.5 units left of the hidden x.
			effectDestPosition = (moneyUIHidePosition + moneyUIShowPosition) * 0.5f;

			moneyUISprite.transform.localPosition = moneyUIHidePosition;

			// 최상위 레이어로 설정. 코인 이펙트가 이 위에 그려져야 한다.
			moneyUISprite.depth = 9999;
		}else if( actualMoneyUIObject != null ) {
			effectDestPosition = actualMoneyUIObject.transform.localPosition;
		}
	}

	/// <summary>
	/// Credits money at once when saveCoinAfterAnimation is false; otherwise it adds the amount to
	/// coinSaveLeft and credits it coin by coin as each sprite lands. Non-positive amounts do
	/// nothing.
	/// </summary>
	public void addCoinWithAnimation( Vector3 _start, int _coin, bool saveCoinAfterAnimation = true ) {
		if( _coin <= 0 ) {
			return;
		}
		SoundManager.playCoinSound();
		
		if( saveCoinAfterAnimation == false ) {
			UserDataManager.Instance.addMoney( _coin );
		}else {
			coinSaveLeft += _coin;
		}
		
		int HugeCount = _coin / (int)EMoneyEffectUnit.Huge;
		int etc = _coin - HugeCount * (int)EMoneyEffectUnit.Huge;
		int BigCount = etc / (int)EMoneyEffectUnit.Big;
		etc -= BigCount * (int)EMoneyEffectUnit.Big;
		// Example: 2347 gives one Huge and three Big, leaving 47; Tiny rounds up to ten sprites,
		// the last carrying 2, so the sprite values always sum to the amount.
		int TinyCount = (etc % (int)EMoneyEffectUnit.Tiny) == 0 ? ( etc/(int)EMoneyEffectUnit.Tiny ) : ( etc/(int)EMoneyEffectUnit.Tiny )+1;

		// Coins still in flight are carried over: if 4 of 10 had landed, 6 remain, and 5 new
		// pieces make 11; counting restarts at zero.
		coinMaxAniCount = ( coinAniCount < coinMaxAniCount ? coinMaxAniCount - coinAniCount : 0 ) + HugeCount + BigCount + TinyCount;
		coinAniCount = 0;

		// Huge
		for( int i = 0; i < HugeCount; i++ ) {
			makeCoinAnimation( _start, EMoneyEffectUnit.Huge, i, HugeCount, saveCoinAfterAnimation );
		}
		// Big
		for( int i = 0; i < BigCount; i++ ) {
			makeCoinAnimation( _start, EMoneyEffectUnit.Big, ( i + HugeCount ), BigCount, saveCoinAfterAnimation );
		}
		// Tiny
		for( int i = 0; i < TinyCount; i++ ) {
			int _value = (int)EMoneyEffectUnit.Tiny;
			if( i == TinyCount-1 ) {
				if( (etc%(int)EMoneyEffectUnit.Tiny) != 0 ) {
					_value = (etc%(int)EMoneyEffectUnit.Tiny);
				}
			}
			makeCoinAnimation( _start, EMoneyEffectUnit.Tiny, _value, ( i + BigCount + HugeCount ), TinyCount, saveCoinAfterAnimation );
		}

		if( moneyUISprite != null && moneyUISprite.gameObject.activeSelf ) {
			TweenPosition tp = TweenPosition.Begin( moneyUISprite.gameObject, 0.25f , moneyUIShowPosition );
			tp.steeperCurves = true;
			tp.method = UITweener.Method.EaseIn;
		}
	}
	
	/// <summary>
	/// Same breakdown and flight as addCoinWithAnimation but purely visual: every coin is flagged
	/// not to save, so nothing is credited.
	/// </summary>
	public void showCoinAnimation( Vector3 _start, int _coin )
	{
		if( _coin <= 0 ) {
			return;
		}
		SoundManager.playCoinSound();
		
		int HugeCount = _coin / (int)EMoneyEffectUnit.Huge;
		int etc = _coin - HugeCount * (int)EMoneyEffectUnit.Huge;
		int BigCount = etc / (int)EMoneyEffectUnit.Big;
		etc -= BigCount * (int)EMoneyEffectUnit.Big;
		int TinyCount = (etc % (int)EMoneyEffectUnit.Tiny) == 0 ? ( etc/(int)EMoneyEffectUnit.Tiny ) : ( etc/(int)EMoneyEffectUnit.Tiny )+1;
		
		coinMaxAniCount = ( coinAniCount < coinMaxAniCount ? coinMaxAniCount - coinAniCount : 0 ) + HugeCount + BigCount + TinyCount;
		coinAniCount = 0;
		
		// Huge
		for( int i = 0; i < HugeCount; i++ ) {
			makeCoinAnimation( _start, EMoneyEffectUnit.Huge, i, HugeCount, false );
		}
		// Big
		for( int i = 0; i < BigCount; i++ ) {
			makeCoinAnimation( _start, EMoneyEffectUnit.Big , ( i + HugeCount ), BigCount, false );
		}
		// Tiny
		for( int i = 0; i < TinyCount; i++ ) {
			int _value = (int)EMoneyEffectUnit.Tiny;
			if( i == TinyCount-1 ) {
				if( (etc%(int)EMoneyEffectUnit.Tiny) != 0 ) {
					_value = (etc%(int)EMoneyEffectUnit.Tiny);
				}
			}
			makeCoinAnimation( _start, EMoneyEffectUnit.Tiny, _value, ( i + BigCount + HugeCount ), TinyCount, false );
		}
		
		if( moneyUISprite != null && moneyUISprite.gameObject.activeSelf ) {
			TweenPosition tp = TweenPosition.Begin( moneyUISprite.gameObject, 0.25f , moneyUIShowPosition );
			tp.steeperCurves = true;
			tp.method = UITweener.Method.EaseIn;
		}
	}
	
	void makeCoinAnimation( Vector3 _start, EMoneyEffectUnit _unit, int _count, int _maxCount, bool saveCoinAfterAnimation ) {
		makeCoinAnimation( _start, _unit, (int)_unit, _count, _maxCount, saveCoinAfterAnimation );
	}

	/// <summary>
	/// Adds one coin sprite under this object. It is named with its value so coinMoveEnded can
	/// parse and credit it. _maxCount, capped at 12, widens the scatter for larger groups.
	/// </summary>
	void makeCoinAnimation( Vector3 _start, EMoneyEffectUnit _unit, int _value, int _count, int _maxCount, bool saveCoinAfterAnimation ) {
		UISprite sp = NGUITools.AddSprite( gameObject, atlasForCoin, coinSrc );
		sp.MakePixelPerfect();

		float ScaleChange = 1.0f;
		switch( _unit ) {
		case EMoneyEffectUnit.Huge:
			ScaleChange = 1.6f;
			break;
		case EMoneyEffectUnit.Big:
			ScaleChange = 1.0f;
			break;
		case EMoneyEffectUnit.Tiny:
			ScaleChange = 0.3f;
			break;
		}

		sp.width = (int)(sp.width * ScaleChange );
		sp.height = (int)(sp.height * ScaleChange );

		sp.gameObject.name = "" + _value;

		float randVector = _maxCount;
		if( randVector > 12.0f ) {
			randVector = 12.0f;
		}

		sp.transform.localPosition = _start;
		// 최상위 레이어로 설정. 코인 이펙트가 이 위에 그려져야 한다.
		sp.depth = 2500;

		Vector3 toVector = effectDestPosition - _start;

		// The midpoint lies 10 to 50% of the way to the target plus a random offset scaled by coin
		// size and group size; a Tiny coin in a group of 20 scatters up to ±21.6 in x and ±36 in
		// y.
		float middle = Random.Range( 0.1f, 0.5f );
		float randX = Random.Range( -6f, 6f ) * ScaleChange * randVector;
		float randY = Random.Range( -10f, 10f ) * ScaleChange * randVector;
		Vector3 middleDest = _start + new Vector3( randX + toVector.x * middle ,
		                                          randY + toVector.y * middle , 0 );

		// 200 units of distance gives 0.5 s before jitter; bigger coins get extra time: +0.25 s
		// Huge, +0.1 s Big, -0.075 s Tiny.
		float time = Vector3.Distance( _start, middleDest ) * 0.0025f;
		time *= Random.Range( 0.6f, 1.4f );

		time += ( ScaleChange - 0.6f ) * 0.25f;

		TweenPosition tm = TweenPosition.Begin( sp.gameObject, time , middleDest );
		tm.method = UITweener.Method.EaseOut;
		tm.steeperCurves = true;
		// userData carries the save flag as "1" or "0" through both legs.
		tm.callWhenFinished = "firstMoveEnded";
		tm.eventReceiver = gameObject;
		if( saveCoinAfterAnimation ) {
			tm.userData = "1";
		}else {
			tm.userData = "0";
		}

		// The sprite starts at 1x1 and grows to its scaled size during the first leg.
		int Width = sp.width;
		sp.width = 1;
		int Height = sp.height;
		sp.height = 1;
		
		TweenSize ts = TweenSize.Begin( sp, time, Width, Height);
		ts.method = tm.method;
		ts.steeperCurves = true;
	}

	/// <summary>
	/// Second leg, about 0.0015 s per unit of distance to the target; passes the save flag on.
	/// </summary>
	void firstMoveEnded( TweenPosition _move ) {
		UISprite sp = _move.cachedTransform.gameObject.GetComponent<UISprite>();
		if( sp != null ) {

			float time = Vector3.Distance( sp.transform.localPosition, effectDestPosition ) * 0.0015f;
			time *= Random.Range( 0.8f, 1.1f );

			TweenPosition ms = TweenPosition.Begin( sp.gameObject, time, effectDestPosition );
			ms.method = UITweener.Method.EaseIn;
			ms.steeperCurves = true;
			ms.callWhenFinished = "coinMoveEnded";
			ms.eventReceiver = gameObject;
			ms.userData = _move.userData;
		}
	}

	/// <summary>
	/// Credits a flagged coin's value and removes it from coinSaveLeft; a name that doesn't parse
	/// or isn't positive credits nothing.
	/// </summary>
	void coinMoveEnded( TweenPosition _move ) {
		UISprite sp = _move.cachedTransform.gameObject.GetComponent<UISprite>();
		if( sp != null ) {

			bool saveCoinAfterAnimation = true;
			if( _move.userData != null && _move.userData.Equals("1") ) {
				saveCoinAfterAnimation = true;
			}else {
				saveCoinAfterAnimation = false;
			}

			if( saveCoinAfterAnimation ) {
				int value = 0;
				if( int.TryParse( sp.gameObject.name, out value ) ) {
					if( value > 0 ) {
						UserDataManager.Instance.addMoney( value );
						coinSaveLeft -= value;
					}
				}
			}
			Destroy( sp.gameObject );	// 이동완료했으므로 제거
		}

		coinAniCount++;
		// The extra increment pushes the count past the maximum, so the hide cannot fire again
		// until a new batch resets it.
		if( coinAniCount == coinMaxAniCount ) {	// 마지막 에니메이션.
			coinAniCount++;
			coinAnimationEnded();
		}
	}

	void coinAnimationEnded() {
		if( moneyUISprite != null && moneyUISprite.gameObject.activeSelf ) {
			TweenPosition tp = TweenPosition.Begin( moneyUISprite.gameObject, 0.25f , moneyUIHidePosition );
			tp.steeperCurves = true;
			tp.method = UITweener.Method.EaseOut;
		}
	}

	/// <summary>
	/// Coin sprites are children of this object and die with it, so any saved value not yet
	/// credited is added here.
	/// </summary>
	void OnDestroy(){
		singletonInstance = null;
		// 애니메이션이 끝나기 전에 사라지면 남은 코인을 저장한다
		if( coinSaveLeft > 0 ) {
			UserDataManager.Instance.addMoney( coinSaveLeft );
		}
	}
}
