/*
 * Defines an empty ticketButtonClicked handler, so that message has no effect.
 */
using UnityEngine;

public class TicketLockObject : MonoBehaviour {
	void ticketButtonClicked( ) {
	}
}
