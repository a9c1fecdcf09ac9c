/*
 * Popup whose ok handler sends tutorialTestPopupClosed to the receiver when one is set and then
 * destroys the popup's own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialTestPopup : MonoBehaviour {
	public UIButton okButton = null;
	public GameObject animationObject = null;
	public GameObject messageReceiver = null;

	private void Awake()
	{
	}

	public void setTileList(List<Tile> _tiles)
	{
	}

	private void okButtonTouched()
	{
		if(messageReceiver != null)
		{
			messageReceiver.SendMessage("tutorialTestPopupClosed");
		}
		Destroy(gameObject);
	}
}
