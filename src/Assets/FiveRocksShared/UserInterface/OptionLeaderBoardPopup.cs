/*
 * Fills a leaderboard popup with one rank cell per buddy, ordered by score, and opens the platform
 * leaderboard: Google Play Games when that flag is set, Amazon GameCircle otherwise. The rows are
 * built shortly after initPopup. They are rebuilt from scratch whenever a Facebook disconnect or
 * buddy list update message arrives, through observers that initPopup registers and OnDestroy
 * removes.
 */
using UnityEngine;

public class OptionLeaderBoardPopup : PopupNormalBig {
	public UIGrid grid;
	public GameObject rankItem;
	public UISprite spriteGameCenter;
	public UILabel labelGameCenter;

	protected override void initPopup()
	{
		base.initPopup();
		string gameCenterText = "Google Play and Facebook\nFriends appear when\nyou're logged into the services";
		if(Utility.ANDROID_GOOGLE_PLAY){
			spriteGameCenter.spriteName = "icon_google";
			gameCenterText = Localization.Get("leaderboard_popup_desc_google");
			labelGameCenter.text = gameCenterText;
		} else {
			spriteGameCenter.spriteName = "amazon_game_circle";
			gameCenterText = Localization.Get("leaderboard_popup_desc_amazon");
			labelGameCenter.text = gameCenterText;	
		}

		// Delays the first build by 0.1 seconds through Invoke, which calls initItem by name.
		Invoke("initItem", 0.1f);
		
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookConnected, Message.FacebookConnected);
  		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookDisconnected , Message.FacebookDisconnected);			
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnBuddyListUpdated , Message.BuddyListUpdated);
	}
	
	private void OnDestroy() {
		SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookConnected);
  		SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookDisconnected);			
  		SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnBuddyListUpdated);
	}

	public void okButtonClicked()
	{
		moveOut(true);
	}

	public void closeButtonClicked()
	{
		moveOut(true);
	}

	void initItem()
	{
		if(grid == null)
		{
			CGLog.Warning("grid object is not assign.");
			return;
		}

		Debug.Log("BuddyManager buddy count is" + SceneSingleton<BuddyManager>.Instance.buddyCount);
		
		// Sorting happens before indexing, so getBuddy(i) returns buddies in score order and cnt
		// becomes their rank.
		SceneSingleton<BuddyManager>.Instance.sort(BuddyManager.SortType.Type_Score);

		int cnt = 1;

		// cnt advances only for rows that are created, so ranks stay consecutive after skipped
		// buddies.
		for(int i = 0 ; i < SceneSingleton<BuddyManager>.Instance.buddyCount ; i ++)
		{
			Buddy oneBuddy = SceneSingleton<BuddyManager>.Instance.getBuddy(i);

			// While Facebook is logged out, Facebook friends are hidden, but the player's own
			// entry is kept.
			if(FBManager.sharedManager.IsLogin() == false && oneBuddy.buddy_type == Buddy.BuddyType.TYPE_FACEBOOK && oneBuddy.isMe == false)
			{
				continue;
			}

			GameObject buddyObject = Instantiate(rankItem, new Vector3(0f, 0f, 1f), Quaternion.identity) as GameObject;
			buddyObject.transform.parent = grid.transform;
			buddyObject.transform.position = new Vector3(0f, 0f, 0f);
			buddyObject.transform.localScale = new Vector3(1f, 1f, 1f);

			RankItemCell cell = buddyObject.GetComponent<RankItemCell>();
			int starCount = oneBuddy.total_star_count;
			if(oneBuddy.isMe == true)
			{
				// The player's own row shows the locally stored star total instead of the buddy
				// record's value.
				starCount = UserDataManager.Instance.totalStarCount;
			}
			cell.initItem(cnt++, oneBuddy.photo_texture, oneBuddy.photo_url, oneBuddy.name, starCount, oneBuddy.id);
			
		}

		grid.Reposition();
	}
	
	protected void OnFacebookConnected(Notification notification) 
	{
		bool result = (bool)notification.userInfo["result"];
	}
	
	
	protected void OnFacebookDisconnected(Notification notification) 
	{
		// Every existing cell is detached from the grid and destroyed before initItem runs again;
		// without this the rows would be duplicated.
		foreach(Transform tf in grid.GetChildList()) 
		{
			grid.RemoveChild(tf);
			NGUITools.Destroy(tf.gameObject);
		}	
		initItem();	
	}
	
	protected void OnBuddyListUpdated(Notification notification) 
	{
		foreach(Transform tf in grid.GetChildList()) 
		{
			grid.RemoveChild(tf);
			NGUITools.Destroy(tf.gameObject);
		}	
		initItem();	
	}

	public void gameCenterButtonClicked()
	{
		if(Utility.ANDROID_GOOGLE_PLAY){
			if( Social.localUser.authenticated == true )
			{
				Social.ShowLeaderboardUI();
			}else{
				// If authentication does not succeed, the leaderboard UI is not shown.
				Social.localUser.Authenticate((bool success) => {
					if(success == true)
					{
						Social.ShowLeaderboardUI();
					}
				});		
			}
		} else {
			AGSLeaderboardsClient.ShowLeaderboardsOverlay();
		}
	}

}
