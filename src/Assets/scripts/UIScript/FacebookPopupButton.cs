/*
 * Opens a Facebook connect popup on click and listens for Facebook connect and disconnect
 * notifications. Awake registers both handlers with the scene's NotificationCenter, and OnDestroy
 * removes them.
 */
using UnityEngine;

public class FacebookPopupButton : MonoBehaviour
{
	public FacebookConnectPopup fbConnectPopupSample;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void Awake()
	{
		SceneSingleton<NotificationCenter>.Instance.AddObserver(new NotificationCenter.Observer(this.OnFacebookConnected), Message.FacebookConnected, null);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(new NotificationCenter.Observer(this.OnFacebookDisconnected), Message.FacebookDisconnected, null);
	}

	private void OnDestroy()
	{
		// Unregistering is skipped when no NotificationCenter instance exists at destroy time.
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(new NotificationCenter.Observer(this.OnFacebookConnected));
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(new NotificationCenter.Observer(this.OnFacebookDisconnected));
		}
	}

	private void OnClick()
	{
		// Instantiates the assigned popup prefab as a child of the panel that UIPanelFinder
		// returns.
		NGUITools.AddChild(UIPanelFinder.Panel.gameObject, this.fbConnectPopupSample.gameObject);
	}

	protected void OnFacebookConnected(Notification notification)
	{
		bool flag = (bool)notification.userInfo["result"];
		if (flag)
		{
		}
	}

	protected void OnFacebookDisconnected(Notification notification)
	{
	}
}
