/*
 * Shows a friend's photo in a UITexture. It uses the buddy's cached texture when one is present
 * and otherwise downloads the image from its photo URL through WebTextureCacheManager.
 */
using UnityEngine;

public class FriendPosObject : MonoBehaviour
{
	public UITexture texturePhoto;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void setBuddy(Buddy buddy)
	{
		if (buddy.photo_texture != null)
		{
			this.texturePhoto.mainTexture = buddy.photo_texture;
		}
		else if (!string.IsNullOrEmpty(buddy.photo_url))
		{
			SceneSingleton<WebTextureCacheManager>.Instance.getTexture(buddy.photo_url, new WebTextureCacheCallback(this.onDownloadImage));
		}
	}

	protected void onDownloadImage(Texture2D texture)
	{
		if (texture != null)
		{
			this.texturePhoto.mainTexture = texture;
		}
	}
}
