/*
 * Toggles Facebook login from a UI button and keeps the button's label, loading indicator and
 * visibility in step with the login state. Awake subscribes to the connected and disconnected
 * notifications, and OnDestroy unsubscribes. A click shows a reachability popup when offline.
 * Otherwise it shows the loading object, hides the label, and calls Login or Logout depending on
 * the current state. The notification handlers then restore the label and refresh its text, and
 * may show a success popup. When _isChangeLabel is false, the button is hidden while logged in and
 * shown again on disconnect.
 */
using UnityEngine;
using Facebook;

public class FacebookButton : MonoBehaviour {

    public GameAlertPopup alertPopupSample;

    public ReachabilityPopup reachabilityPopupSample;

    /// <summary>
    /// When true, a successful connection also shows a popup cloned from alertPopupSample.
    /// </summary>
    public bool _isConnectionNotify;
	public UILabel labelButton;
	public LoadingObject loadingObject;
    /// <summary>
    /// When false, the button hides itself once logged in instead of switching to the disconnect
    /// label.
    /// </summary>
    public bool _isChangeLabel = true;

	// Use this for initialization
	void Start () {

		checkFacebookStatus();

		// Checks the status again 3 s later, so a login state that settles after Start is still
		// reflected in the label.
		Invoke("checkFacebookStatus", 3.0f);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private void checkFacebookStatus() {
        if (FBManager.sharedManager.IsLogin() == false)
        {
            // button init
            if (labelButton != null)
            {
                labelButton.text = Localization.Get("facebook_connect");
            }
        }
        else {
            if (_isChangeLabel == false) {
                gameObject.SetActive(false);
            }
            else {
                // button init
                if (labelButton != null)
                {
                    labelButton.text = Localization.Get("facebook_disconnect");
                }
            }
        }
    }

    void Awake() {
        // Subscribing in Awake means both handlers are registered before Start and before any
        // click.
        SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookConnected, Message.FacebookConnected);
        SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookDisconnected, Message.FacebookDisconnected);
    }

    void OnDestroy() {

		// The notification center may already be gone during scene teardown, so removal is skipped
		// then.
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookConnected);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookDisconnected);
		}
    }

    void OnClick() {

        if (Application.internetReachability == NetworkReachability.NotReachable) {
            // Offline clicks only show the popup, under the panel found by UIPanelFinder; no login
            // or logout is attempted.
            GameObject obj = NGUITools.AddChild(UIPanelFinder.Panel.gameObject, reachabilityPopupSample.gameObject);
            return;
        }

        // The loading object stays visible and the label stays hidden until one of the
        // notification handlers below reverses this.
        if (loadingObject != null)
		{
			loadingObject.gameObject.SetActive(true);
			if (labelButton != null)
			{
				labelButton.gameObject.SetActive(false);
			}
		}

        if (!FBManager.sharedManager.IsLogin())
        {
            FBManager.sharedManager.Login();
        }
        else
        {
            FBManager.sharedManager.Logout();
        }
    }

    private void ShowConnectionSuccessPopup() {

        GameObject obj = NGUITools.AddChild(UIPanelFinder.Panel.gameObject,
                        alertPopupSample.gameObject);

        GameAlertPopup alertPopup = obj.GetComponent<GameAlertPopup>();
        if (alertPopup != null)
        {
            alertPopup.setTitle(Localization.Get("success"));
            alertPopup.setMessage(Localization.Get("facebook_connection_success"));
        }
    }

    protected void OnFacebookConnected(Notification notification)
    {
        // The notification must carry a bool under "result", otherwise this cast fails.
        bool result = (bool)notification.userInfo["result"];
        
        if (loadingObject != null)
		{
			loadingObject.gameObject.SetActive(false);
			if (labelButton != null)
			{
				labelButton.gameObject.SetActive(true);
			}
		}

        // On a failed result only the loading state is undone; the label text and the button's
        // visibility are left unchanged.
        if (result == true)
        {
            if (alertPopupSample != null && _isConnectionNotify == true)
            {

                // The popup is created after a 0.1 s delay via Invoke rather than immediately.
                Invoke("ShowConnectionSuccessPopup", 0.1f);
            }

            if (_isChangeLabel)
            {
                // Reads the login state from FBManager again rather than relying only on the
                // result flag when choosing the label.
                if (!FBManager.sharedManager.IsLogin())
                {
                    // button init
                    if (labelButton != null)
                    {
                        labelButton.text = Localization.Get("facebook_connect");
                    }
                }
                else {
                    // button init
                    if (labelButton != null)
                    {
                        labelButton.text = Localization.Get("facebook_disconnect");
                    }
                }
            }
            else {
                this.gameObject.SetActive(false);
            }
        }
    }

    protected void OnFacebookDisconnected(Notification notification)
    {
        Debug.Log("FacebookButton::OnFacebookDisconnected");

        if (_isChangeLabel)
        {
            Debug.Log("FacebookButton::OnFacebookDisconnected _isChangeLabel is true");

			// The label is reactivated only when a loading object exists, because only then was
			// the label hidden on click.
			if (loadingObject != null)
			{
				loadingObject.gameObject.SetActive(false);
				if (labelButton != null)
				{
					labelButton.gameObject.SetActive(true);
				}
				Debug.Log("FacebookButton::OnFacebookDisconnected - step 1");
			}

            if (labelButton != null)
            {
                labelButton.text = Localization.Get("facebook_connect");
            }
        }
        else {
            Debug.Log("FacebookButton::OnFacebookDisconnected _isChangeLabel is f");

            // Brings back the button that the connected handler or checkFacebookStatus hid while
            // logged in.
            this.gameObject.SetActive(true);
        }
    }
}
