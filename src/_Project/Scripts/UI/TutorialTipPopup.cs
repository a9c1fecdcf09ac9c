/*
 * Tip popup that chooses a description sprite from the tile's bomb type, sizes it to its pixel
 * dimensions, and appears at the tile's local position after storing the receiver.
 */
using UnityEngine;

public class TutorialTipPopup : PopupSmallAppear
{
	public UISprite descSprite = null;

	public void animationStartFromTile(Tile _t, GameObject _messageReceiver)
	{
		messageReceiver		= _messageReceiver;
		// Any other tile type leaves the sprite name empty.
		string spriteName	= string.Empty;
		switch(_t.getTileType())
		{
		case ETileType.Bomb_M4:
			spriteName = "tutorial_m4";
			break;
		case ETileType.Bomb_M5:
			spriteName = "tutorial_m5";
			break;
		case ETileType.Bomb_M6:
			spriteName = "tutorial_m6";
			break;
		}

		descSprite.spriteName = spriteName;
		descSprite.MakePixelPerfect();

		appear(_t.transform.localPosition);
	}

	protected override void okButtonClicked()
	{
		base.okButtonClicked();
	}
}
