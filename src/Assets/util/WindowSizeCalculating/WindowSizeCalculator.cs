/*
 * A plain class with no fields and only empty private Start and Update methods.
 */
using UnityEngine;

public class WindowSizeCalculator {

	void Start () {
	}

	void Update () {
	
	}
}
