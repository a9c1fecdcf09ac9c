/*
 * Shows a bottom popup that ranks the player's Facebook friends by their score on one stage, with
 * the player's own best score, name and photo in a header. When logged in, setStageIndex fills
 * _listRank from UserDataManager's per-stage cache. Without a cache entry, it requests scores from
 * NetworkHandler and shows a loader until networkHandlerOnSelectStageScore stores the friends.
 * initItem then sorts the list and builds one grid row per buddy. Facebook notifications, observed
 * from initPopup until OnDestroy, refetch or clear the list as the login state changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageRankPopup : PopupBottomAppear {
	private List<Buddy> _listRank;
	/// <summary>
	/// Stays -1 until setStageIndex runs; it is also the stage sent to the server when the player's
	/// Facebook info loads.
	/// </summary>
	private int _stage = -1;
	
	public UITexture textureMyPhoto;
	public UILabel labelMyScore;
	public UILabel labelMyName;
	public UILabel buttonLabel;
	
	public UIGrid grid;
	public GameObject rankItem;
	public GameObject objectFacebook;
	public GameObject objectScrollview;
	public GameObject loadObject;

	/// <summary>
	/// Adds to _listRank, which is created in initPopup, so initPopup must have run first.
	/// </summary>
	public void setStageIndex(int stage) {
		_stage = stage;
		if(FBManager.sharedManager.IsLogin())
		{
			List<Buddy> listRank = UserDataManager.Instance.getStageRankCache(_stage);
			if(listRank != null)
			{
				Buddy me = SceneSingleton<BuddyManager>.Instance.Me();
				bool meFind = false;
				foreach(Buddy buddy in listRank)
				{
					// The player's cached entry has its score replaced by the local best score for
					// this stage.
					if(me != null && me.id.Equals(buddy.id))
					{
						int maxScore = UserDataManager.Instance.maxScore(_stage);
						buddy.total_star_count = maxScore;
						meFind = true;	
					}
					this._listRank.Add(buddy);
				}
				
				// If the cache lacks the player, a new entry with the local best score is added,
				// so a known player still appears in the ranking.
				if(meFind == false && me != null)
				{
					int maxScore = UserDataManager.Instance.maxScore(_stage);
					Buddy buddy = new Buddy(me.buddy_type, me.id, me.name, me.photo_url, me.photo_texture, maxScore, -1, true);
					_listRank.Add(buddy);	
				}
				
				initItem();
			}
			else
			{
				SceneSingleton<NetworkHandler>.Instance.selectStageScore(_stage, new OnNetworkResult(networkHandlerOnSelectStageScore));
				loadObject.gameObject.SetActive(true);
			}
		}
		
		updateMyData();
	}
	
	// Use this for initialization
	protected override void initPopup() {
		_listRank = new List<Buddy>();
		if(FBManager.sharedManager.IsLogin()) {
			objectFacebook.SetActive(false);
			objectScrollview.SetActive(true);
		}
		else {
			objectScrollview.SetActive(true);
			objectScrollview.SetActive(false);
		}
		
		popupHeight = 18 * 10;
		playAppearSound = false;
		base.initPopup();
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookConnected, Message.FacebookConnected, null);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookMyInfoLoaded, Message.FacebookMyInfoLoaded, null);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookDisconnected, Message.FacebookDisconnected, null);
		updateMyData();
	}
	
	protected void onDownloadImage(Texture2D texture) {
		textureMyPhoto.mainTexture = texture;
	}
	
	void OnDestroy() {
		loadObject = null;
		if(SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookConnected);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookMyInfoLoaded);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookDisconnected);
		}
	}
	
	protected void updateMyData() {
		//data update.
		int maxScore = UserDataManager.Instance.maxScore(_stage);
		labelMyScore.text = maxScore.ToString();
		Buddy me = SceneSingleton<BuddyManager>.Instance.Me();
		if(me != null) {
			// A photo URL takes priority and loads asynchronously through the texture cache, with
			// onDownloadImage applying the result. Otherwise the stored texture is used, and with
			// neither the photo stays as it was.
			if(me.photo_url.Length > 0) {
				SceneSingleton<WebTextureCacheManager>.Instance.getTexture(me.photo_url, new WebTextureCacheCallback(onDownloadImage) );
				
			}
			else if(me.photo_texture != null) {
				textureMyPhoto.mainTexture = me.photo_texture;
			}
			else {
			}
			if(me.name.Length > 0) {
				labelMyName.text = me.name;
			}
			else {
				labelMyName.text = Localization.Get("me");
			}
		}
	}
	
	public void okButtonClicked() {
		moveOut(true);
	}
	
	public void closeButtonClicked() {
		moveOut(true);
	}
	
	private void initItem() {
		
		if(grid == null) {
			CGLog.Warning("grid object is not assign.");
			return;
		}
		
		// Rank numbers follow the sorted order and start at 1, so the first buddy after
		// Sort_Buddy_Score gets rank 1.
		_listRank.Sort(new IBuddySort.Sort_Buddy_Score());
		int rankCount = 1;
		foreach(Buddy buddy in _listRank)
		{
			GameObject rank = Instantiate(rankItem, new Vector3(0,0,1),Quaternion.identity) as GameObject;
			rank.transform.parent = grid.transform;
			// The position is only reset here; grid.Reposition sets the final layout after all
			// rows are added.
			rank.transform.position = new Vector3(0,0,0);
			rank.transform.localScale = new Vector3(1, 1, 1);
			
			StageRankItemCell cell = rank.GetComponent<StageRankItemCell>();
			cell.initItem(rankCount++, buddy.photo_texture, buddy.photo_url, buddy.name, buddy.total_star_count, buddy.id);
		}
		
		grid.Reposition();
	}
	
	public void facebookButtonClicked()
	{
		
		if(FBManager.sharedManager.IsLogin())
		{
			FBManager.sharedManager.Logout();
		}
		else 
		{
			FBManager.sharedManager.Login();
		}
	}
	
	//FBConnected
	protected void OnFacebookConnected(Notification notification) {
		bool result = (bool)notification.userInfo["result"];
		if(result) {
			buttonLabel.text = "Disconnect";
			objectFacebook.SetActive(false);
			objectScrollview.SetActive(true);
		}
	}
	
	protected void OnFacebookMyInfoLoaded(Notification notification) {
		bool result = (bool)notification.userInfo["result"];
		
		if(result)
		{
			// When the player's info loads while logged in, a fresh score request goes out for the
			// current stage instead of reading the cache.
			if(FBManager.sharedManager.IsLogin())
			{
				
				Debug.Log("StageRankPopup : stage = " + _stage);
				SceneSingleton<NetworkHandler>.Instance.selectStageScore(_stage, new OnNetworkResult(networkHandlerOnSelectStageScore));
				loadObject.gameObject.SetActive(true);
			}
			
			updateMyData();
		}
	}
	
	protected void OnFacebookDisconnected(Notification notification)
	{
		buttonLabel.text = "Connect";
		// Clearing the list and destroying every grid row leaves the ranking empty until new data
		// arrives.
		_listRank.Clear();
		
		foreach(Transform child in grid.GetChildList())
		{
			grid.RemoveChild(child);
			NGUITools.Destroy(child.gameObject);
		}
	}
	
	protected void networkHandlerOnSelectStageScore(NetworkResult result) {
		Debug.Log("networkHandlerOnSelectStageScore : " + result.response);
		if(loadObject != null) {
			loadObject.SetActive(false);	
		}
		
		if(result.success)
		{
			Dictionary<string, System.Object> data = result.data;
			if(data == null) {
				return;
			}

			int total_count = System.Convert.ToInt32 (data["count"]);
			
			// A response without friend_list leaves both the list and the grid unchanged.
			if(data.ContainsKey("friend_list")) {
				List<System.Object> friend_list = data["friend_list"] as List<System.Object>;
				List<Buddy> friend_show_list = new List<Buddy>();


				foreach(System.Object friend in friend_list) {
					Dictionary<string, System.Object> friendInfo = friend as Dictionary<string, System.Object>;				
					string fbid = friendInfo["fbid"] as string;
					string fbname = friendInfo["fbname"] as string;
					string fbphoto = friendInfo["fbphoto"] as string;
					int score = System.Convert.ToInt32(friendInfo["score"]);

					Buddy aBuddy = new Buddy(Buddy.BuddyType.TYPE_FACEBOOK, fbid, fbname, fbphoto, null, score, -1, false);

					// Each friend goes into the displayed list and into a second list that is
					// cached for the stage, so a later setStageIndex for the same stage can skip
					// the network request.
					_listRank.Add(aBuddy);
					
					friend_show_list.Add(aBuddy);
				}
				UserDataManager.Instance.setStageRankCache(_stage, friend_show_list);
			}
			else { //if freind data is invalide
				return;
			}
			initItem();
		}	
	}
}
