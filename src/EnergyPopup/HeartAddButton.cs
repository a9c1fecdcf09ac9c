/*
 * Receives clicks on its object and takes no action on them.
 */
using UnityEngine;

public class HeartAddButton : MonoBehaviour {


	void OnClick(){

	}
}
