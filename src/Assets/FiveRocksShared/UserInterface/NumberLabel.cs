/*
 * Renders a number as a row of atlas sprites, one per digit, each named by the font prefix plus
 * the digit. Setting text destroys the previous sprites and rebuilds them left to right, then
 * shifts them by the pivot. Depth, alpha and color are pushed to every current sprite. Awake must
 * run before text is set, since it creates the sprite list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NumberLabel : MonoBehaviour {
	string fontSrc;
	
	string mText;
	
	List<UISprite> sprites;
	
	UIWidget.Pivot mPivot;
	
	float width;
	
	public UIAtlas atlas;

	private int mDepth;
	public int depth
	{
		get
		{
			return mDepth;
		}
		set
		{
			mDepth = value;
			foreach (UISprite item in sprites)
			{
				item.depth = value;
			}
		}
	}
	
	void Awake()
	{
		fontSrc = string.Empty;
		
		sprites = new List<UISprite>();
		mPivot = UIWidget.Pivot.Center;
	}

	public string font
	{
		set
		{
			fontSrc = value;
		}
	}

	public string text
	{
		get
		{
			return mText;
		}
		set
		{
			mText = value;
			
			resetSpriteList();
		}
	}

	void resetSpriteList()
	{
		if(sprites.Count > 0)
		{
			foreach(UISprite wSprite in sprites)
			{
				GameObject.Destroy(wSprite.gameObject);
			}
			
			sprites.Clear();
		}

		int i = 0;
		width = 0;
		
		// Characters that are not digits get no sprite and no slot, so "1,234" yields four
		// sprites.
		foreach(char data in mText.ToCharArray())
		{
			int num = -1;
			if(int.TryParse(data.ToString(), out num))
			{
				if(num >= 0 && num < 10)
				{
					
					makeSprite(num, i++, mText.Length);
				}
			}
		}

		//fix to pivot
		if(mText.Length >= 1)
		{
			foreach (UISprite item in sprites)
			{
				Vector3 pos = item.transform.localPosition;
				if(mPivot == UIWidget.Pivot.Center)
				{
					// Sprites are laid out from x = 0, so centering subtracts half the total
					// width: three 20-pixel digits span 60 and end up starting at -30, -10 and 10.
					pos.x -= width * 0.5f;
				}
				else if(mPivot == UIWidget.Pivot.Right)
				{
					pos.x -= width * 1f;
				}
				
				item.transform.localPosition = pos;
			}		
		}
	}
	
	void makeSprite(int _number, int _count, int _length)
	{
		UISprite wSprite = NGUITools.AddSprite(gameObject, atlas, fontSrc + _number.ToString());
		
		wSprite.MakePixelPerfect();
		wSprite.pivot = UIWidget.Pivot.Left;
		
		wSprite.transform.localPosition = new Vector3(width, 0f, 0f);
		// The running width is both the next digit's x position and the total used for pivot
		// shifting.
		width += wSprite.width;
		sprites.Add(wSprite);
	}
	
	public float alpha
	{
		get
		{
			// Returns -1 as a marker when no digit sprites exist.
			if(sprites == null || sprites.Count <= 0)
				return -1f;
			
			return sprites[0].alpha;
		}
		set
		{
			foreach(UISprite wSprite in sprites)
			{
				wSprite.alpha = value;
			}
		}
	}
	
	public Color color
	{
		get
		{
			if(sprites == null || sprites.Count <= 0)
				return Color.black;
			
			return sprites[0].color;
		}
		set
		{
			foreach(UISprite wSprite in sprites)
			{
				wSprite.color = value;
			}
		}
	}

	public List<UISprite> allTextSprites
	{
		get
		{
			return sprites;
		}
	}
}
