/*
 * Shows or hides its own GameObject depending on whether it lies inside the visible window once
 * the offset of the panel it scrolls with is added. Awake caches the window size, the inverse
 * scale factor and the texture height, and resetActive then tests the summed position against the
 * window bounds.
 */
using UnityEngine;

public class OnScrollAutoActivator : MonoBehaviour
{
	public GameObject movingPanel;
	
	Vector3 windowSize;
	float scaleFactorInverse;
	float height;
	
	void Awake()
	{
		windowSize = Utility.WindowSize;
		scaleFactorInverse = 1 / Utility.WindowScaleFactor;
		
		height = 0f;
		UITexture wTexture = gameObject.GetComponent<UITexture>();
		if(wTexture != null)
		{
			height = wTexture.localSize.y;
		}
	}
	
	public void resetActive()
	{
		gameObject.SetActive(isObjectInsidePanel);
	}
	
	bool isObjectInsidePanel
	{
		get
		{
			if(movingPanel == null)
				return true;
			
			Vector3 movingPanelPosition = movingPanel.transform.localPosition * scaleFactorInverse;
			Vector3 objectPosition = movingPanelPosition + gameObject.transform.localPosition;
			
			if(objectPosition.x < windowSize.x * -0.5f)
				return false;
			if(objectPosition.x > windowSize.x * 0.5f)
				return false;
			// The lower bound is lowered by the texture height, so an object that sits below the
			// window edge by less than its height stays active.
			if(objectPosition.y < windowSize.y * -0.5f - height)
				return false;
			if(objectPosition.y > windowSize.y * 0.5f)
				return false;
			
			return true;
		}
	}
}
