/*
 * Keeps one persistent instance that registers the device for push messages on Awake and sends the
 * resulting token to the game server through NetworkHandler, together with the device identifier
 * and game version. Registration results arrive through event listeners that are added before
 * registration starts, so the callbacks are in place when the service answers.
 */
using UnityEngine;
using UnionAssets.FLE; 

public class PushNotificationManager : SceneSingleton<PushNotificationManager>
{
	public string push_token = string.Empty;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void Awake() {

		PushNotificationManager[] objs = GameObject.FindObjectsOfType<PushNotificationManager>();

		// Another instance already exists, so this copy removes itself before it can register
		// again or be kept across scene loads.
		if (objs.Length > 1) {
			Destroy(this.gameObject);
			return;
		}

		gameObject.name = this.GetType().ToString ();
		DontDestroyOnLoad(this);
		
		Debug.Log("RegisterForRemoteNotifications");

		SA_Singleton<GoogleCloudMessageService>.instance.addEventListener ("cloud_message_service_registration_failed", OnRegFailed);
		SA_Singleton<GoogleCloudMessageService>.instance.addEventListener ("cloud_message_service_registration_recived", OnRegistered);
		SA_Singleton<GoogleCloudMessageService>.instance.addEventListener ("cloud_message_loaded", OnMessageLoaded);

		SA_Singleton<GoogleCloudMessageService>.instance.InitPushNotifications();
		SA_Singleton<GoogleCloudMessageService>.instance.RgisterDevice ();
	}
	
	private void OnTokenReceived(CEvent e) {
		
		IOSNotificationDeviceToken deviceToken = e.data as IOSNotificationDeviceToken;
		
		Debug.Log ("OnTokenReceived");
		Debug.Log (deviceToken.tokenString);
		// Unsubscribes before sending, so later token events do not send the token again.
		ISN_Singleton<IOSNotificationController>.instance.removeEventListener ("device_token_received", OnTokenReceived);
		push_token = deviceToken.tokenString;
		SceneSingleton<NetworkHandler>.Instance.push_token(push_token, SystemInfo.deviceUniqueIdentifier, GameDataManager.GAME_VERSION, networkHandlerOnPushToken);
	}
	
	private void OnRemoteNotificationReceived(CEvent e) {
	}

	// ===================== ANDROID CALLBACKS ========================= //


	protected void networkHandlerOnPushToken(NetworkResult result)
	{
		Debug.Log("networkHandlerOnPushToken : " + result.response);
		if(result.success == true)
		{
		}
	}

	private void OnRegFailed() {
	}


	private void OnRegistered() {

		// The registration id returned by the service is used as the push token.
		push_token = SA_Singleton<GoogleCloudMessageService>.instance.registrationId;

		SceneSingleton<NetworkHandler>.Instance.push_token(push_token, SystemInfo.deviceUniqueIdentifier, GameDataManager.GAME_VERSION, networkHandlerOnPushToken);
	}
	
	private void OnMessageLoaded() {
	}
}
