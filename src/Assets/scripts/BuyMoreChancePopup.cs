using System.Collections.Generic;
using UnityEngine;
using FiveRocksUnity;

public class BuyMoreChancePopup : PopupSideAppear, IIAPHelperListener
{
	public	UILabel			titleLabel;
	public	UILabel			timerLabel;
	public	UILabel			descLabel;
	public	GaugeSprite		timerGauge;
	public	UILabel			buyBtnLabel;
	public	GameObject		bonusObject;
	public	UISprite		bonusSprite;
	public	UISprite		itemSprite;
	public	LoadingObject	loadingObject;

	private bool			isPaused = false;
	private float			waitTime = 0f;
	private float			timer = 0f;
	private string			skuKey;
	#if UNITY_ANDROID
	private AmazonItem		iapItem;
	#endif
	private bool			willBeBuy = false;
	private IAPHelper		helper;
	private bool			mIsItemBought = false;
	private int				mGameOverCount = 0;
	public	bool			isItemBought 
	{ get { return mIsItemBought; } }
	public	int				gameOverCount
	{ set { mGameOverCount = value; } }
	protected override void initPopup ()
	{
		base.initPopup ();

		if(GameManager.mapData.getTimeLimit() > 0.0f)
			titleLabel.text			= titleLabel.text.Replace("moves", "time");
		
		waitTime					= 5f;
		timer						= 0f;
		timerLabel.text				= timerString;
		isPaused					= true;
		
		helper						= IAPHelper.GetHelper;
	}
	
	protected override void popupAppeared ()
	{
		base.popupAppeared ();
		
		isPaused					= false;
		
		GameSceneSound.Instance.playSound(EGameSceneSound.TimeAttack);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isPaused)
			return;
		
		timer += Time.deltaTime * 0.7f;
		
		timerLabel.text				= timerString;
		float percent				= (waitTime - timer)/waitTime;
		if(percent < 0.5f)
		{
			UISprite pSpr = timerGauge.gameObject.GetComponent<UISprite>();
			if(pSpr != null)
				pSpr.color	= new Color(0.898f, 0f, 0f, 1f);
		}
		timerGauge.setPercent(percent, false);
		
		if(timer >= waitTime)
			itemCanceled();
	}
	
	string timerString 
	{
		get
		{
			float diff = waitTime - timer;
			int sec = (int)diff;
			string dur = sec.ToString() + " : 00";
			
			return dur;
		}
	}
	
	public void setEtcData (ItemEtcData _data)
	{
		willBeBuy					= false;
		
		string descString			= _data.itemValue.ToString() + " extra ";
		if( _data.etcItemType == EEtcItemType.AddMoreMoveWhenFail )
		{
			descString				+= "move";
			itemSprite.spriteName	= "moves_buy_item";
		}
		else if( _data.etcItemType == EEtcItemType.AddMoreTimeWhenFail )
		{
			descString				+= "time";
			itemSprite.spriteName	= "time_buy";
		}
		
		if(_data.itemValue > 1)
			descString				+= "s";
		descString					+= "\nwill help you!";
		
		skuKey						= _data.inAppPurchaseSKUID;
		
		ETileType tType				= _data.bonusBombTileType;
		if( tType > ETileType.ColorCount && tType < ETileType.Indestructible
				|| tType > ETileType.Special && tType < ETileType.Virus )
		{
			bonusObject.SetActive(true);
			
			string bonusItemName	= string.Empty;
			switch(tType)
			{
			case ETileType.Bomb_M4:
				bonusItemName		= "boss_me_bomb_4_0";
				break;
			case ETileType.Bomb_M5:
				bonusItemName		= "boss_me_bomb_5_0";
				break;
			case ETileType.Bomb_M6:
				bonusItemName		= "boss_me_bomb_6_0";
				break;
			case ETileType.Explosive_3COMBO:
				bonusItemName		= "item_3combo";
				break;
			case ETileType.Explosive_5COMBO:
				bonusItemName		= "item_5combo";
				break;
			case ETileType.Explosive_7COMBO:
				bonusItemName		= "item_8combo";
				break;
			}
			
			if(!bonusItemName.Equals(string.Empty))
				bonusSprite.spriteName = bonusItemName;
			else
				bonusSprite.alpha	= 0f;
		}
		else
		{
			bonusObject.SetActive(false);
		}
		
		this.Invoke("lateStringSet", _data, 0.08f);
	}
	
	void lateStringSet (ItemEtcData _data)
	{
		if( _data.etcItemType == EEtcItemType.AddMoreTimeWhenFail ) descLabel.text		        = Localization.Get("item_extratime").Replace ("##", _data.itemValue.ToString ());
		else descLabel.text			= Localization.Get("item_extramove").Replace ("##", _data.itemValue.ToString ());
	}
	
	void itemBought ()
	{
		isPaused		          = true;
		
		if(!willBeBuy)
		{
			// 물건 로딩 요청(로딩타입/구매 - 받으면서 액션 구매까지 해줌)
			buyBtnLabel.text            = "Loading...";
			helper.request(skuKey, this);
			loadingObject.gameObject.SetActive(true);
			buyBtnLabel.gameObject.SetActive(false);
		}
		else
		{
			loadingObject.gameObject.SetActive(true);
			buyBtnLabel.gameObject.SetActive(false);
			helper.purchase(skuKey, this);
		}
	}

	void OnDestroy ()
	{
		if(helper != null)
			helper.cancelListener();
	}
	
	public void requestComplete (List<IAPItem> _itemList)
	{
		if(_itemList != null && _itemList.Count >= 1)
		{
			foreach(IAPItem item in _itemList)
			{
				if(item.sku.Equals(skuKey))
				{
					loadingObject.gameObject.SetActive(false);
					buyBtnLabel.gameObject.SetActive(true);
					buyBtnLabel.text	= item.price;
					willBeBuy			= true;
					break;
				}
			}
		}
		if(!willBeBuy)
		{
			requestFailed();
		}
	}
	
	public void requestFailed ()
	{
		loadingObject.gameObject.SetActive(false);
		buyBtnLabel.gameObject.SetActive(true);
		
		isPaused			= false;
		
		buyBtnLabel.text	= "Play on";
	}
	
	//
	// Callback from IAP
	//
	public void purchaseComplete (string _sku)
	{
		//
		// Achievement Item Use
		//
		AGAchievementManager.sharedManager.addValue(EAchievementType.UseContinue, 1);
		//
		// Event Logging : item_purchase_(count)%
		//
		MapData mapData = GameManager.mapData;
		int stage = mapData.getIndex() + 1;
		EEventType type = mapData.getMoveCountLimit() > 0 ? EEventType.ITEM_PURCHASE_UP_MOVE : EEventType.ITEM_PURCHASE_UP_TIME;
		string eventKey = type.ToString(); // item_purchase_
		if( mGameOverCount > 0 )
			eventKey += ((mGameOverCount+1).ToString());
		EventLogManager.sharedManager.saveEvent(eventKey, stage.ToString(), 1);
		#if UNITY_IPHONE || UNITY_ANDROID
		FiveRocks.TrackEvent("ITEM", "BUY", eventKey, stage.ToString(), 1);
		#endif
		mIsItemBought = true;
		moveOut(true);

		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.ShowOptionUI);
	}
	
	public void purchaseFailed ()
	{
		requestFailed();
	}
	
	void itemCanceled ()
	{
		isPaused			= true;

		mIsItemBought		= false;
		
		moveOut(true);
	}
}
