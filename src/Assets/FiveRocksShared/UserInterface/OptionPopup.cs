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
		string bgmNameOn  = !isBgmOn ? imgNameOff : "sfx_on";
		bgmIconSprite.spriteName = bgmNameOn;
		
		string sfxNameOn  = !isSfxOn ? imgNameOff : "bgm_on";
		sfxIconSprite.spriteName = sfxNameOn;

		string pushNameOn  = !isPushOn ? imgNameOff : "option_icon_4";
		pushIconSprite.spriteName = pushNameOn;
	}
	
	public void sfxButtonClicked()
	{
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
		bool b = true;
		creditObject.SetActive(b);
	}
	
	public void closeButtonClicked()
	{
		moveOut(true);
	}
}
