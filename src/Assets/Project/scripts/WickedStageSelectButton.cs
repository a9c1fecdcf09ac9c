/*
 * Holds the stage chosen by WickedStageManager, shows how many unlocked stages are still
 * uncleared, and passes clicks on to the manager. A ClickWickedStage notification acts as a click
 * 0.5 s later.
 */
using UnityEngine;

public class WickedStageSelectButton : MonoBehaviour {

	private UIPanel panelMap;
	private MapData mData;

	public UILabel nLabel;
	public UISprite bgImage; 

	void Awake()
	{
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnClickWickedStage, Message.ClickWickedStage, null);
	}
	
	void OnDestroy()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnClickWickedStage);
		}
	}

	protected void OnClickWickedStage(Notification notification)
	{
		Invoke("OnClick", 0.5f);
	}

	public void setDatas( MapData _m, int _unclearUnlockStageCount )
	{
		mData = _m;

		// A null stage or a zero count shows "0"; the label depth is raised to 7 only on the
		// nonzero path.
		if( mData == null || _unclearUnlockStageCount == 0 )
		{
			nLabel.text = "0";
		}
		else 
		{
			nLabel.text = _unclearUnlockStageCount.ToString();
			nLabel.depth = 7;
		}
	}

	public void OnClick()
	{
		Debug.Log("WickedStageSelectButton Clicked!!!");

		// Looks the manager up on every click and assumes one exists in the scene.
		WickedStageManager manager = FindObjectOfType(typeof(WickedStageManager)) as WickedStageManager;
		manager.mapSceneSelected(mData);
	}

	public MapData mapData
	{
		get
		{
			return mData;
		}
	}
}
