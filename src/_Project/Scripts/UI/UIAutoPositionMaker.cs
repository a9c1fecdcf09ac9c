/*
 * On Awake, moves the object to a window corner offset inward by the margins, or for CenterXScale
 * stretches its x scale by window width over 480, so a width of 960 doubles it; other types leave
 * the transform unchanged.
 */
using UnityEngine;

public class UIAutoPositionMaker : MonoBehaviour
{
	public EAutoPositionType type;

	public float xMargin = 0.0f;
	public float yMargin = 0.0f;

	private void Awake()
	{
		Vector3 tempScale		= gameObject.transform.localScale;
		Vector3 tempPosition	= gameObject.transform.localPosition;
		Vector3 windowSize		= Utility.WindowSize;
		switch(type)
		{
		case EAutoPositionType.LeftUpperPos:
			tempPosition.x = windowSize.x * -0.5f + xMargin;
			tempPosition.y = windowSize.y * 0.5f - yMargin;
			break;
		case EAutoPositionType.RightUpperPos:
			tempPosition.x = windowSize.x * 0.5f - xMargin;
			tempPosition.y = windowSize.y * 0.5f - yMargin;
			break;
		case EAutoPositionType.LeftLowerPos:
			tempPosition.x = windowSize.x * -0.5f + xMargin;
			tempPosition.y = windowSize.y * -0.5f + yMargin;
			break;
		case EAutoPositionType.CenterXScale:
			tempScale.x *= windowSize.x / 480.0f;
			break;
		}

		gameObject.transform.localPosition = tempPosition;
		gameObject.transform.localScale = tempScale;
	}
}
