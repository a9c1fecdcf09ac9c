/*
 * A popup whose title goes to titleLabel and which hides itself on close.
 */
using UnityEngine;

public class BuyCompletePopup : MonoBehaviour
{
	public	UILabel		titleLabel;
	public	string		titleString
	{
		set {
			titleLabel.text = value;
		}
	}
	
	public void closeButtonClicked ()
	{
		gameObject.SetActive(false);
	}
}
