/*
 * A pooled notification carrying a message name, a sending object and a key-value payload.
 * Instantiate(message, sender) takes a pooled instance and fills the first two, and Dispose resets
 * all three before reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Notification.
/// </summary>
public class Notification : Pool<Notification> {
	
	public string message;
	public GameObject sender;
	
	public IDictionary userInfo = new Dictionary<string, object>();
	
	public override void Dispose() {
		message = null;
		sender = null;
		userInfo = new Dictionary<string, object>();
	}
	
	public static Notification Instantiate(string message, GameObject sender) {
		Notification noti = Notification.Instantiate();
		noti.message = message;
		noti.sender = sender;
		return noti;
	}
}
