/*
 * MonoBehaviour whose Start has an empty body, so attaching it runs nothing.
 */
using UnityEngine;

public class ItemViewGridMaker : MonoBehaviour {
	void Start () {	
		
	}
}
