using UnityEngine;



public class HeartManager : MonoBehaviour, IUserDataManager {
	public UILabel		heartLabel;
	public UILabel		timeLabel;
	
	UserDataManager		manager;
	
	public UIPanel		staminaParent;
	
	public	bool		isShowing;
	
	
	private string heartString
	{
		get {

			string heartString = manager.currentHeart.ToString();

			#if UNITY_EDITOR

			if(manager.currentHeart>=100)
			{
				heartString = "INF";
			}
			#endif
			return heartString;
		}

	}
	
	private string secondString
	{
		get {
#if UNITY_EDITOR
			if(manager.currentHeart >= 10) {
				return "INFINITY";
			}
#endif
			int sec = (int)(manager.heartChargeTime - manager.seconds);
			return Utility.SecondString(sec);
			
		}
		
	}
	private void resetTimeLabel()
	{
		if(timeLabel == null)
		{
			return;
		}
		if(manager == null)
		{
			return;
		}
		
		int sec = (int)(manager.heartChargeTime - manager.seconds);
		if(prevSecond == sec) {
			return;
		}

		string secString = secondString;
		if(manager.currentHeart >= manager.maxHeart) {
			secString = "FULL";
		}


		timeLabel.text = secString;
		prevSecond = sec;
	}
	
	void Start () {
		isShowing = false;
		manager = UserDataManager.Instance;
		
		if(heartLabel!=null)
			heartLabel.text = heartString;
		resetTimeLabel();
		
		manager.addMessageReceiver(this);
		
	}

	int prevSecond;

	
	
	void Update () {
		resetTimeLabel();
		
	}
	
	void OnDestroy(){
		
		if(manager != null) 
			manager.removeMessageReceiver(this);
	}
	
	
	#region IUserDataManager implementation
	public void heartChanged (int _heart)
	{
		if(heartLabel!=null)
			heartLabel.text = heartString;
		resetTimeLabel();
	}
	public void expChanged (int _curExp, int _maxExp, int _addedExp)
	{
		
	}
	public void moneyChanged (int _money)
	{
		
	}
	public void levelChanged (int _level)
	{
		
	}
	#endregion
	
	void OnClick(){

		isShowing = !isShowing;

		MapSceneManager manager	= (MapSceneManager)FindObjectOfType(typeof(MapSceneManager));
		manager.setEnergyPopupVisible(isShowing);

		

		
	}
}
