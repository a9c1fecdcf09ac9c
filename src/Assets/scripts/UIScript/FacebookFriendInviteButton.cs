/*
 * Shows one friend-invite slot. Clicks go to the popup until setInvitationInfo records a friend
 * id. That call locks the slot, hides the add sprite and requests the friend's picture for the
 * photo texture.
 */
using UnityEngine;

public class FacebookFriendInviteButton : MonoBehaviour
{
	private bool sendInvitation;

	public WickedStageGameStartPopup popup;

	public UISprite spAdd;

	public UITexture texturePhoto;

	private string invitationId = string.Empty;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public string getInvitationId()
	{
		return this.invitationId;
	}

	public bool IsSendInvitation()
	{
		return this.sendInvitation;
	}

	public void onClickInviteButton()
	{
		if (this.sendInvitation)
		{
			return;
		}
		this.popup.inviteButtonClicked();
	}

	public void setInvitationInfo(string uid)
	{
		this.invitationId = uid;
		// Nothing here clears this flag, so once the slot is filled it ignores further clicks.
		this.sendInvitation = true;
		this.spAdd.gameObject.SetActive(false);
		FBManager.sharedManager.RequestUserPicture(uid, new Facebook.FacebookDelegate(this.CallbackUserPicture));
	}

	protected void CallbackUserPicture(FBResult result)
	{
		// When the request fails, the slot keeps its existing photo texture.
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Error Response:\n" + result.Error);
			return;
		}
		if (result.Texture != null)
		{
			this.texturePhoto.mainTexture = result.Texture;
		}
		else
		{
			Debug.Log("Empty Response\n");
		}
	}
}
