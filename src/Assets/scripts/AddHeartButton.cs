/*
 * Click handler component whose handler body is empty, so clicks have no effect.
 */
using UnityEngine;

public class AddHeartButton : MonoBehaviour
{
	void OnClick()
	{

	}
}
