/*
 * Shows the user's coin count and opens or closes a gem purchase popup on click. Start registers
 * this object with the user data manager and sets the label from the current money; after that,
 * moneyChanged keeps it up to date, and the other callbacks do nothing.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour, IUserDataManager
{
	public UILabel labelCoin;
	private UserDataManager manager = null;
	private GemBuyPopup buyPopup = null;
	
	void Awake()
	{
		labelCoin.color = Color.white;
	}

	// Use this for initialization
	void Start () 
	{
		manager = UserDataManager.Instance;
		manager.addMessageReceiver(this);
		
		labelCoin.text = manager.money.ToString();
	}

	#region implement functions of IUserDataManager
	public void moneyChanged(int _money)
	{
		labelCoin.text = _money.ToString();
	}

	public void expChanged(int _curExp, int _maxExp, int _addedExp)
	{
	}

	public void heartChanged(int _heart)
	{
	}

	public void levelChanged(int _level)
	{
	}
	#endregion
	
	#region click methods
	void OnClick()
	{
		// A click while the popup exists destroys it. gemPopupClosed clears the reference when the
		// popup closes itself, so the next click opens a new one.
		if (buyPopup != null)
		{
			Destroy(buyPopup.gameObject);
			buyPopup = null;
		}
		else
		{
			buyPopup = GemBuyPopup.MakeGemPopup();
			if (buyPopup == null)
				return;
			
			bool isMap = Application.loadedLevelName.Equals("map");
			EventLogManager.sharedManager.saveEvent(EEventType.GemPopupAppearUserClick, Utility.mapIDForLog(isMap).ToString(), 1);
		}
	}
	#endregion
	
	void gemPopupClosed()
	{
		buyPopup = null;
	}
}
