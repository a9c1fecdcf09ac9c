/*
 * Appends "_" plus the localized "suffix" string to the sprite name once, skipping when there is
 * no sprite, the suffix is empty, or the name already ends with it.
 */
using UnityEngine;

public class UILocalizeSprite : MonoBehaviour
{
	private UISprite sprite;
	public bool localizeOnStart;
	public bool pixelPerfectOnLocalize;

	void Start()
	{
		sprite = this.gameObject.GetComponent<UISprite>();
		if(localizeOnStart)
		{
			localize();
		}
	}

	public void localize()
	{
		if(sprite == null)
		{
			return;
		}

		string suffix = Localization.Get("suffix");
		if(string.IsNullOrEmpty(suffix))
		{
			return;
		}
		suffix = "_" + suffix;

		string spriteName = sprite.spriteName;
		if(spriteName.EndsWith(suffix))
		{//Already localized
			return;
		}

		spriteName += suffix;
		sprite.spriteName = spriteName;

		if(pixelPerfectOnLocalize)
		{
			sprite.MakePixelPerfect();
		}
	}
}
