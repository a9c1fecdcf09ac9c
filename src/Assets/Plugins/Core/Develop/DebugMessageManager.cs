/*
 * Listens for debug-message notifications and passes the text stored under their "message" key to
 * Log. MessageUp returns the oldest label to the object pool once more than 30 are held, then
 * moves every remaining label up by 40 units. DebugMessage sets the text of the UILabel on its own
 * object.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Debug message.
/// </summary>
public class DebugMessage : MonoBehaviour {
	UILabel label;
	void Awake() {
		label = GetComponent<UILabel>();
	}

	public string Text {
		set { label.text = value; }
	}
}

/// <summary>
/// Debug message manager.
/// </summary>
public class DebugMessageManager : SceneSingleton<DebugMessageManager> {
	public bool isDebug;
	public GameObject messageLabel;
	
	public List<DebugMessage>messageList;
	
	void Awake() {
		var notificationCenter = NotificationCenter.Instance;
		notificationCenter.AddObserver(OnDebugMessage, Message.DebugMessage);
	}
	
	void OnDebugMessage(Notification notification) {
		string message = (string) notification.userInfo["message"];
		Log( message );
	}
	
	public void Log(string msg) {
	}
	
	void MessageUp() {
		// Only index 0 is removed, and only when the count exceeds 30, so each call drops at most
		// one label.
		if(messageList.Count > 30) {
			GameObjectPool.Destroy(messageList[0].gameObject);
			messageList.RemoveAt(0);
		}
		foreach(DebugMessage message in messageList) {
			Vector3 pos = message.transform.localPosition;
			// For example, a label at y = 80 moves to y = 120.
			pos.y += 40;
			
			message.transform.localPosition = pos;
		}
	}
}
