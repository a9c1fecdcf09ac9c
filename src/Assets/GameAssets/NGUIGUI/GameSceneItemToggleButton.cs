/*
 * Slides the item plate back and forth on each click, and fills the side item plate from the
 * current map data when the scene starts.
 */
using System.Linq;
using UnityEngine;

public class GameSceneItemToggleButton : MonoBehaviour
{
	public GameObject itemPlate;
	public float 	  movingPosition;
	public ItemSideUIManager sidePlateManager;

	 	
	// Use this for initialization
	private void Start ()
	{
		sidePlateManager.resetItemWithMapData(GameManager.mapData);
	}
	
	
	// Called from NGUI
	private void OnClick ()
	{
		var localPos = itemPlate.transform.localPosition;
		// Mirrors x around movingPosition / 2, so with movingPosition 200 an x of 0 becomes 200
		// and 200 becomes 0, and each click toggles between the two.
		localPos.x = movingPosition - localPos.x;

		var tween1 = TweenPosition.Begin (itemPlate, 0.31f, localPos);
		tween1.method = UITweener.Method.EaseOut;
	}
}
