/*
 * Each click slides the console over 0.3 s between local x 200 (showing) and 330 (hidden), keeping
 * its y and z.
 */
using UnityEngine;

public class TestModeToggleButton : MonoBehaviour {
	public GameObject console;
	
	private bool isShowing;
	
	void Awake () {
		isShowing = false;
	}

	void OnClick( ) {
		isShowing = !isShowing;

		Vector3 _position = console.transform.localPosition;
		if( isShowing ) {
			_position.x = 200.0f;
		}
		else {
			_position.x = 330.0f;
		}
		TweenPosition.Begin( console, 0.3f, _position );
	}
}
