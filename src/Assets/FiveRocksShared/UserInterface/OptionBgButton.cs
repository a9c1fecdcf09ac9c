/*
 * Forwards a press-down on this background to the linked OptionButton's OnClick and ignores the
 * release.
 */
using UnityEngine;

public class OptionBgButton : MonoBehaviour
{
	public OptionButton optionButton;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	
	void OnPress(bool isDown)
	{
		if(isDown == true)
		{
			if(optionButton != null)
			{
				optionButton.OnClick();
			}
		}
	}
}
