/*
 * Node whose setData does nothing, leaving its labels as they already are.
 */
using UnityEngine;

public class NotificationNodePremade : NotificationNode {

	override public void setData( NotificationData _data ) {
	}
}
