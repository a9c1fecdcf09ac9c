using UnityEngine;

public class Bubble : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		UISprite spr = 	NGUITools.FindInParents<UISprite>(gameObject);
		spr.alpha = 0.6f;
	}
	
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
}
