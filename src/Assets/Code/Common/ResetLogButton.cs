/*
 * On click, clears the logged data held by DataLogManager.
 */
using UnityEngine;

public class ResetLogButton : MonoBehaviour 
{
	void OnClick()
	{
		DataLogManager.sharedManager.reset();
	}
}
