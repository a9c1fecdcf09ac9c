using UnityEngine;

public class LoadingObject : MonoBehaviour {
	public UISprite sp;
	
	// Use this for initialization
	void Start () {
		// Spins the sprite one full turn per second, in a loop, at a constant rate.
		TweenRotation tw = TweenRotation.Begin(sp.gameObject, 1.0f, Quaternion.Euler(new Vector3(0, 0, 359)));
		tw.method = UITweener.Method.Linear;
        tw.steeperCurves = true;
        tw.style = UITweener.Style.Loop;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
