/*
 * Shows a buddy's photo. A texture already on the buddy is used at once; otherwise the photo URL
 * is fetched through the web texture cache and applied in onDownloadImage when a texture arrives.
 * A null buddy, or one with neither, leaves the photo as it was.
 */
using UnityEngine;

public class CurrentPosObject : MonoBehaviour
{
	public UITexture texturePhoto = null;
    
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

	}
	
	public void setBuddy(Buddy buddy)
	{
		if (buddy == null)
			return;
		
		if (buddy.photo_texture != null)
		{
			texturePhoto.mainTexture = buddy.photo_texture;
		}
		else if (!string.IsNullOrEmpty(buddy.photo_url))
		{
			Debug.Log("CurrentPosObject :: call WebTextureCacheManager getTexture");
			SceneSingleton<WebTextureCacheManager>.Instance.getTexture(buddy.photo_url, onDownloadImage);
		}
	}
	
    protected void onDownloadImage(Texture2D texture)
	{
		Debug.Log("CurrentPosObject :: call onDownloadImage()");

		if (texture != null)
		{
			Debug.Log("CurrentPosObject :: set texture!!");
			texturePhoto.mainTexture = texture;
		}
	}
}
