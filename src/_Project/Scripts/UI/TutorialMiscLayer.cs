/*
 * Tutorial layer whose setTutorialType hides all three sprites by setting their alpha to zero,
 * whatever type is passed.
 */
using UnityEngine;

public class TutorialMiscLayer : TutorialLayer
{
	public UISprite uiShowSprite = null;
	public UISprite darkUIShowSprite = null;
	public UISprite dark = null;

	public void setTutorialType(ETutorialType _type)
	{

		uiShowSprite.alpha = 0;
		dark.alpha = 0;
		darkUIShowSprite.alpha = 0;
	}
}
