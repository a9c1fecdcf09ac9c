/*
 * On wake, places the popup one window width off to the left. It then eases the popup to the
 * center over 0.21 seconds.
 */
using UnityEngine;

public class HeartPopup : MonoBehaviour {

	void Awake () {
		
		moveIn (true);
	}
	
	
	
	
	public void moveIn(bool _isLeft){
		
		float moveDepth = Utility.WindowSize.x;
		if(_isLeft ) moveDepth*=-1;
		
		gameObject.transform.localPosition = new Vector3(moveDepth , 0 , 0);

		float elapsed = 0.21f;


		TweenPosition	tween = TweenPosition.Begin(gameObject, elapsed, Vector3.zero);
		tween.method = UITweener.Method.EaseOut;
	}
}
