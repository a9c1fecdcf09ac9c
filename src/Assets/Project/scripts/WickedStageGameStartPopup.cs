/*
 * Shows a stage-start popup that lets the game start only once every invite slot holds a sent
 * invitation; otherwise it turns the description red and blinks it. Inviting runs through
 * Facebook: inviteButtonClicked either logs in or sends an app request, OnFacebookConnected sends
 * the request after a successful login, and the request callback writes the returned recipient ids
 * into empty slots and marks the popup ready when none are left. startGame passes the stored
 * MapData to the PopupManager and tells WickedStageManager the game started. The Facebook
 * observers are added in initPopup and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;


public class WickedStageGameStartPopup : PopupNormalBig {

	public UILabel stageLabel;
	public UILabel descriptionLabel;
	private MapData mData;

	public UIButton closeButton;
	public FacebookFriendInviteButton[] listInviteButtons;

	/// <summary>
	/// Counts fade-out passes of the blink cycle; showObject stops restarting it once this reaches
	/// 3.
	/// </summary>
	private int blinkCount;

	protected override void initPopup()
	{
		base.initPopup();

		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookConnected, Message.FacebookConnected, null);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookDisconnected, Message.FacebookDisconnected, null);
	}

	void OnDestroy()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookConnected);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookDisconnected);
		}
	}

	public void setMapData( MapData _m )
	{
		mData = _m;
		Invoke("delaySetStage", 0.06f);
	}

	private void delaySetStage()
	{
		stageLabel.text = Localization.Get("wickedstage_title");
	}

	private void startGame()
	{
		// The first slot without a sent invitation aborts the start: the label turns red, the
		// blink restarts from zero and the popup stays open. With no slots at all, the game starts
		// at once.
		for (int i=0; i<listInviteButtons.Length; i++)
		{
			FacebookFriendInviteButton button = listInviteButtons[i];
			if( ! button.IsSendInvitation() )
			{
				descriptionLabel.color = new Color(1f, 0f, 0f);
				blinkCount = 0;

				startBlink();

				return;
			}
		}

		WickedStageManager manager = FindObjectOfType(typeof(WickedStageManager)) as WickedStageManager;
		// Without a PopupManager the selected map is not handed on and only a warning is logged,
		// yet the start still goes ahead.
		PopupManager popupManager = messageReceiver != null ? messageReceiver.GetComponent<PopupManager>() : null;
		
		if( popupManager != null )
		{
			popupManager.selectedMapData = mData;
		}
		else
		{
			CGLog.Warning("CANNOT FIND PopupManager");
		}

		if( manager != null )
		{
			manager.gameStarted();
		}

		moveOut(true);
	}

	private void cancelButtonClicked()
	{
		// When a manager exists it closes this popup through startButtonMoveOut, which also
		// resumes the plate; otherwise the popup moves itself out.
		WickedStageManager manager = FindObjectOfType(typeof(WickedStageManager)) as WickedStageManager;
		
		if( manager != null )
		{
			manager.startButtonMoveOut(false);
		}
		else
		{
			moveOut(true);
		}
	}

	public void inviteButtonClicked()
	{
		// After Login, the request is sent by OnFacebookConnected once the FacebookConnected
		// notification reports success.
		if( ! FBManager.sharedManager.IsLogin() )
		{
			FBManager.sharedManager.Login();
		}
		else
		{
			FacebookAppRequest();
		}
	}

	protected void FacebookAppRequest()
	{
		string title = "Invitation of Wicked Party";
		string message = "Are you join wicked party?";
		string toFilter = "[\"app_non_users\"]";
		string data = "{}";

		string to = string.Empty;

		// Joins the ids of slots that already hold an invitation with commas; slots holding "a"
		// and "b" give "a,b", which is split into ["a","b"] below.
		for (int i=0; i<listInviteButtons.Length; i++)
		{
			FacebookFriendInviteButton button = listInviteButtons[i];

			if( button.IsSendInvitation() )
			{
				
				if( ! to.Equals(string.Empty) )
				{
					to += ",";
					to += button.getInvitationId();
				}
				else
				{
					to += button.getInvitationId();
				}
			}

		}

	
		// With no invited slot there is no exclusion list at all, rather than an array holding one
		// empty id.
		string[] toArray = to == string.Empty ? null : to.Split(',');

		List<object> filter = null;
		if (!string.IsNullOrEmpty(toFilter))
		{
			try
			{
				// The filter parses to a one-entry list that limits the picker to friends who
				// don't use the app; a parse failure is rethrown as a plain exception.
				filter = Json.Deserialize(toFilter) as List<object>;
			}
			catch
			{
				throw new System.Exception("JSON Parse error");
			}
		}

		// Leaving to null lets the player pick recipients, excludeIds keeps friends who were
		// already invited out of the picker, and at most 5 can be chosen.
		FB.AppRequest(
			message: message,
			to: null,
			filters: filter,
			excludeIds: toArray,
			maxRecipients: 5,
			data: data,
			title: title,
			callback: FacebookAppRequsetCallback
		);
	}

	protected void OnFacebookConnected( Notification notification )
	{
		// The notification must carry a bool under "result"; a missing key or another type makes
		// this line throw.
		bool result = (bool)notification.userInfo["result"];
		
		if( result && FBManager.sharedManager.IsLogin() )
		{
			FacebookAppRequest();
		}
	}
	
	protected void OnFacebookDisconnected( Notification notification )
	{

	}

	protected void FacebookAppRequsetCallback (FBResult result)
	{
		string status;
		if (!string.IsNullOrEmpty(result.Error))
		{
			status = "Error Response:\n" + result.Error;
		}
		else if (!string.IsNullOrEmpty(result.Text))
		{
			status = "Success Response:\n" + result.Text;

			Debug.Log(status);

			// A response without a "request" key returns here, so the ready check below is
			// skipped.
			Dictionary<string, object> dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
			
			if( ! dict.ContainsKey("request") )
			{
				return;
			}
			
			string reqId = (string)dict["request"];

			List<object> list = (List<object>)dict["to"];

			// Each recipient fills the first slot that has no invitation. Surplus recipients are
			// dropped: with 3 slots, 1 already filled and 5 recipients, only 2 are stored.
			foreach(string to in list)
			{
				Debug.Log("to ::::" + to);
				for (int i=0; i<listInviteButtons.Length; i++)
				{
					FacebookFriendInviteButton button = listInviteButtons[i];

					if( ! button.IsSendInvitation() )
					{
						button.setInvitationInfo(to);

						break;
					}
				}
			}
		}
		else
		{
			status = "Empty Response\n";
		}
		
		// This check also runs after an error or an empty response, but the label changes only
		// when every slot holds an invitation.
		bool isAllInvite = true;
		
		for (int i=0; i<listInviteButtons.Length; i++)
		{
			FacebookFriendInviteButton button = listInviteButtons[i];

			if( ! button.IsSendInvitation() )
			{
				isAllInvite = false;
				break;
			}
		}
		
		if( isAllInvite )
		{
			descriptionLabel.text = Localization.Get("wickedstage_ready");
			descriptionLabel.color = new Color(9f/255f, 47f/255f, 107f/255f);
		}
	}

	protected void startBlink()
	{
		// Fades the label out over 0.1 s and calls hideObject by name, which fades it back in and
		// calls showObject. Because startGame resets the count to 0, this makes three out-and-in
		// blinks.
		TweenAlpha ta = TweenAlpha.Begin(descriptionLabel.gameObject, 0.1f, 0f);
		ta.callWhenFinished = "hideObject";
		ta.eventReceiver = gameObject;

		blinkCount++;
	}

	/// <summary>
	/// Must stay public, because the tween calls it by name on eventReceiver.
	/// </summary>
	public void hideObject()
	{
		TweenAlpha ta = TweenAlpha.Begin(descriptionLabel.gameObject, 0.1f, 1f);
		ta.callWhenFinished = "showObject";
		ta.eventReceiver = gameObject;
	}
	
	public void showObject()
	{
		if( blinkCount < 3 )
		{
			startBlink();
		}
	}
}
