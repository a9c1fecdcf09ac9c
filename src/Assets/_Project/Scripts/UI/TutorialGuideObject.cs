/*
 * Stores a tile's color and type for a tutorial guide and shows the matching tile sprite on the
 * UISprite that Awake finds on the same GameObject.
 */
using UnityEngine;

public class TutorialGuideObject : MonoBehaviour
{
	private UISprite				mSprite			= null;
	private ETileColor				mColor;
	private ETileType				mType;


	public UISprite sprite
	{
		get
		{
			return mSprite;
		}
	}
	public ETileColor color
	{
		get
		{
			return mColor;
		}
	}
	public ETileType type
	{
		get
		{
			return mType;
		}
	}

	private void Awake()
	{
		mSprite		= gameObject.GetComponent<UISprite>();
		if(mSprite == null)
			CGLog.Warning("CANNOT FIND SPRITE!");
	}

	public void setDatas(ETileColor _color, ETileType _type)
	{
		mColor = _color;
		mType = _type;

		// The sprite is only looked up in Awake, so this needs Awake to have run first.
		sprite.spriteName = TileSprite.GetTileSpriteName(_color, _type, false, false);
	}
}
