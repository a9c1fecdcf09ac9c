/*
 * Returns the UIPanel on an active UIPanelFinder, searching the scene on each access.
 */
using UnityEngine;

public class UIPanelFinder : MonoBehaviour
{
	public static UIPanel Panel
	{
		get
		{
			UIPanelFinder finder	= FindObjectOfType(typeof(UIPanelFinder)) as UIPanelFinder;
			return finder.gameObject.GetComponent<UIPanel>();
		}
	}
}
