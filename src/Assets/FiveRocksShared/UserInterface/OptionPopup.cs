/*
 * Shows sound and push toggles for the shared OptionManager settings. Each button flips one
 * setting, which the manager's setter saves, and then resetBanSprites redraws all three icons from
 * the current values.
 */
using UnityEngine;

public class OptionPopup : PopupNormalBig
{
	public UISprite bgmIconSprite;
	public UISprite sfxIconSprite;
	public UISprite pushIconSprite;
	
	public GameObject creditObject;
	
	protected override void initPopup()
	{
		base.initPopup();
		
		resetBanSprites();
	}
	
	void resetBanSprites()
	{
		bool isBgmOn = OptionManager.sharedManager.bgm;
		bool isSfxOn = OptionManager.sharedManager.sfx;
		bool isPushOn = OptionManager.sharedManager.push;

		string imgNameOff = "option_icon_6";
		// A setting that is off shows the shared off icon; a setting that is on shows its own
		// sprite.
		bgmIconSprite.spriteName = !isBgmOn ? imgNameOff : "sfx_on";
		
		sfxIconSprite.spriteName = !isSfxOn ? imgNameOff : "bgm_on";

		pushIconSprite.spriteName = !isPushOn ? imgNameOff : "option_icon_4";
	}
	
	public void sfxButtonClicked()
	{
		// The flip reads and writes through the property, so the new value is saved before the
		// icons are redrawn.
		OptionManager.sharedManager.sfx = !OptionManager.sharedManager.sfx;
		resetBanSprites();
	}
	
	public void bgmButtonClicked()
	{
		OptionManager.sharedManager.bgm = !OptionManager.sharedManager.bgm;
		resetBanSprites();
	}
	
	public void pushButtonClicked()
	{
		OptionManager.sharedManager.push = !OptionManager.sharedManager.push;
		resetBanSprites();
	}
	
	public void creditButtonClicked()
	{
		creditObject.SetActive(true);
	}
	
	public void closeButtonClicked()
	{
		moveOut(true);
	}
}
