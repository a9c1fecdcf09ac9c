/*
 * Pages through tip textures with one button, relabelling it on the last tip and closing the popup
 * after that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OptionTipPopup : PopupNormalBig
{
	public UITexture currentTipTexture;
	public List<Texture2D> tipTextureList;
	int currentTipIndex;
	
	public UILabel buttonLabel;
	
	protected override void initPopup()
	{
		base.initPopup();
		
		UILocalize localize = buttonLabel.GetComponent<UILocalize>();
		if(localize == null)
			buttonLabel.text = "Next";
	}
	
	public void okButtonClicked()
	{
		currentTipIndex++;
		// With three tips, presses move the index to 1, then to 2, which is the last and relabels
		// the button, then to 3, which closes the popup.
		if(currentTipIndex == tipTextureList.Count - 1)
		{
			UILocalize localize = buttonLabel.GetComponent<UILocalize>();
			if(localize != null)
			{
				localize.key = "gotit";
				localize.gameObject.SendMessage("OnLocalize");
			}
			else
				buttonLabel.text = "Got it!";
		}
		
		if(currentTipIndex >= tipTextureList.Count)
		{
			moveOut(true);
		}
		else
		{
			currentTipTexture.mainTexture = tipTextureList[currentTipIndex];
		}
	}
	
	public void closeButtonClicked()
	{
		moveOut(true);
	}
}
