/*
 * Wraps the Facebook SDK in a singleton created on first access. Init leads to OnInitComplete,
 * which fetches the user's data if a session already exists. Login requires init, and its callback
 * posts FacebookConnected with a "result" flag and requests user data on success. cbFBUserData
 * parses the name, id and picture into the fields, adds or updates the matching BuddyManager
 * entry, and posts FacebookMyInfoLoaded. CallbackFriends builds a Buddy list and posts it with
 * FacebookFriendsLoaded. Notifications are taken from Pool<Notification> and sent through the
 * NotificationCenter.
 */
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;
using System.Collections.Generic;
using System.Security.Cryptography;

public class FBManager {

    private string _fb_name;
    private string _fb_photo_url;
    private string _fb_id;

    private static FBManager singletonInstance = null;

    public static FBManager sharedManager {
        // The instance is created on the first access and the same one is returned afterwards.
        get {
            if (singletonInstance == null) {
                singletonInstance = new FBManager();
                if (singletonInstance == null) {
                    CGLog.Error("Failed to make FBManager");
                }
            }
            return singletonInstance;
        }
    }

    // Use this for initialization
	public void Init()
	{
		// Init is skipped if the SDK is already initialized, so OnInitComplete runs only after a
		// real FB.Init.
		if (!FB.IsInitialized)
		{
			
			FB.Init(OnInitComplete);
		}
	}

    private void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);

        if (FB.IsLoggedIn)
        {
            RequestFBUserData();
        }
    }

    public bool IsLogin() {

        return FB.IsLoggedIn;
    }

    public bool Login()
    {
		// This returns false only when the SDK is not initialized. When the user is already logged
		// in it returns true without a request, so no callback or notification follows.
		if (!FB.IsInitialized)
		{
			Debug.Log("Facebook is not initialized");
            
            return false;
		}
        else
        {
			if (!FB.IsLoggedIn)
			{
				FB.Login("public_profile,user_friends", this.LoginCallback);
			}
        }

        return true;
    }

	  private void LoginCallback(FBResult result)
    {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = Message.FacebookConnected;
		
		// All three branches post FacebookConnected with a "result" flag. A response with no error
		// but no session counts as a failure, and Logout then removes the Facebook buddies and
		// posts FacebookDisconnected.
		if (result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
			notification.userInfo.Add("result", false);
		}
		else if (!FB.IsLoggedIn)
		{
			Debug.Log(result.Text);
			Logout();
			notification.userInfo.Add("result", false);
		}
		else
		{
			Debug.Log("Login was successful!");
			notification.userInfo.Add("result", true);
			RequestFBUserData();
		}
		
		// This one notification is posted with a 0.1 delay argument, unlike the others in this
		// class.
		SceneSingleton<NotificationCenter>.Instance.PostNotification(notification, 0.1f);
    }

    public void Logout()
    {
		if (!FB.IsInitialized)
		{
			Debug.Log("Facebook is not initialized");
			return;
		}

		FB.Logout();

        SceneSingleton<BuddyManager>.Instance.removeBuddys(Buddy.BuddyType.TYPE_FACEBOOK);
        
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.FacebookDisconnected);
    }

    public void RequestFBUserData()
    {
        FB.API("me?fields=name,id,picture", HttpMethod.GET, cbFBUserData);
    }

    protected void cbFBUserData(FBResult result)
    {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = Message.FacebookMyInfoLoaded;
		
		// The error is checked before the text, and empty text also counts as a failure.
		if (!string.IsNullOrEmpty(result.Error)) {
			Debug.Log("Error Response:\n" + result.Error);
			notification.userInfo.Add("result", false);
		} else if (!string.IsNullOrEmpty(result.Text)) {
			Debug.Log("Success Response:\n" + result.Text);

			var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
			
			string name = (string)dict["name"];
			string fbid = (string)dict["id"];
			string url = string.Empty;
			
			Debug.Log("name : " + name);
			Debug.Log("id : " + fbid);
			
			// The picture URL is nested as picture.data.url. If picture is not a dictionary, url
			// stays empty.
			if (dict["picture"] is Dictionary<string, object> == true) {
				Dictionary<string, object> pictureDic = dict["picture"] as Dictionary<string, object>;
				Dictionary<string, object> picData = pictureDic["data"] as Dictionary<string, object>;
				string src = (string)picData["url"];
				
				url = src;
				
				Debug.Log("url : " + src);
			}
            
            _fb_id = fbid;
			_fb_name = name;
			_fb_photo_url = url;
			
			// The player's own buddy is keyed by Facebook id. It is added on the first load with
			// the total star count and updated on later loads, so repeated loads do not duplicate
			// it.
			if (SceneSingleton<BuddyManager>.Instance.findBuddy(fbid) == null) {
                SceneSingleton<BuddyManager>.Instance.addBuddy(Buddy.BuddyType.TYPE_FACEBOOK, fbid, name, url, UserDataManager.Instance.totalStarCount, 0, true);
            } else {
				SceneSingleton<BuddyManager>.Instance.updateBuddy(fbid, name, null, url, UserDataManager.Instance.totalStarCount);
            }
            
			notification.userInfo.Add("result", true);
		} else {
			Debug.Log("Empty Response\n");
			notification.userInfo.Add("result", false);
		}
		
		SceneSingleton<NotificationCenter>.Instance.PostNotification(notification);
	}

	public void RequestFBFriends() {

		FB.API ("me/friends?fields=name,id,picture", HttpMethod.GET, CallbackFriends);
	}

  	protected void CallbackFriends(FBResult result) {

		Notification notification = Pool<Notification>.Instantiate();
		notification.message = Message.FacebookFriendsLoaded;
		
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Error Response:\n" + result.Error);
			notification.userInfo.Add("result", false);
		}
		else if (!string.IsNullOrEmpty(result.Text))
		{
			Debug.Log("Success Response:\n" + result.Text);
			
			var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
			List<object> dataList = dict["data"] as List<object>;
			
			List<Buddy> fbFriends = new List<Buddy>();
			
			foreach (object value in dataList)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)value;
				
				string name = (string)data["name"];
				string fbid = (string)data["id"];
				string url = string.Empty;
				
				if (data["picture"] is Dictionary<string, object> == true) {
					Dictionary<string, object> pictureDic = data["picture"] as Dictionary<string, object>;
					Dictionary<string, object> picData = pictureDic["data"] as Dictionary<string, object>;
					string src = (string)picData["url"];
					
					url = src;
				}

				// add new friends
				fbFriends.Add(new Buddy(Buddy.BuddyType.TYPE_FACEBOOK, fbid, name, url, null, -1, -1, false));
			}

			notification.userInfo.Add("result", true);
			notification.userInfo.Add("list", fbFriends);
		}
		else {
			Debug.Log("Empty Response\n");
			notification.userInfo.Add("result", false);
		}
		
		SceneSingleton<NotificationCenter>.Instance.PostNotification(notification);
  	}

	public void RequestUserPicture(string fbid, FacebookDelegate callback) {
        
        // The response goes straight to the caller's callback, with no notification posted.
        FB.API(fbid + "/picture?", HttpMethod.GET, callback);
    }

    // ---------------------------

    public string fb_id { get { return _fb_id; } }
    /// <summary>
    /// These fields are null until cbFBUserData parses a successful response.
    /// </summary>
    public string fb_name { get { return _fb_name; } }
    public string fb_photo_url { get { return _fb_photo_url; } }

}
