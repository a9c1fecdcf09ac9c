/*
 * Shows a purchase-complete popup for 0.8 seconds, then sends the caller buyCompleteManagerEnded.
 * The static instance is found lazily in the scene and cleared on destroy. A new showPopup call
 * first finishes any pending popup, so the earlier receiver still gets its message before being
 * replaced.
 */
using UnityEngine;

public class BuyCompleteManager : MonoBehaviour
{
	public	BuyCompletePopup	completePopup;
	
    private static BuyCompleteManager singletonInstance;
    private GameObject messageReceiver;
	
    public static BuyCompleteManager instance
    {
		get
		{
			if( singletonInstance == null )
			{
				singletonInstance = FindObjectOfType(typeof(BuyCompleteManager)) as BuyCompleteManager;
			}
			
			return singletonInstance;
		}
	}
	
	void Start ()
	{
		completePopup.gameObject.SetActive(false);
	}
	
	public void showPopup (string _text, GameObject _messageReceiver)
	{
		// 앞의 팝업은 먼저 끝낸다
		if(IsInvoking ("softMoveOut"))
		{
			CancelInvoke ("softMoveOut");
			softMoveOut ();
		}
		
		completePopup.titleString	= _text;
		completePopup.gameObject.SetActive(true);
		messageReceiver	= _messageReceiver;
		
		Invoke ("softMoveOut", 0.8f);
	}
	
	void softMoveOut ()
	{
		completePopup.gameObject.SetActive(false);
		
		if(messageReceiver != null)
		{
			messageReceiver.SendMessage ("buyCompleteManagerEnded");
			messageReceiver = null;
		}
	}
	
	void OnDestroy ()
	{
		singletonInstance = null;
	}
}
