/*
 * Animates a gravity arrow sprite. SetDirection restarts two coroutines. One turns the arrow until
 * its right axis points along the new direction. The other pulses its size for one second around
 * the base size given to SetSize.
 */
using UnityEngine;
using System.Collections;

public class GravityArrow : MonoBehaviour {

	public UISprite sprite;
	public Vector3 direction;
	private float width;
	private float height;

	// Use this for initialization
	void Awake () {
		sprite = GetComponent<UISprite>();
	}

	public void SetSize(float width, float height)
	{
		this.width = width;
		this.height = height;
	}

	public void SetDirection(Vector3 dir)
	{
		direction = dir;
		StopCoroutine("Rotate");
		StartCoroutine("Rotate");
		StopCoroutine("ScaleUpDown");
		StartCoroutine("ScaleUpDown");
	}

	IEnumerator Rotate()
	{
		Vector3 cur = transform.right;
		Vector3 dst = direction;
		float angle = Vector3.Angle(cur, dst);
		// Turns about z at 180 degrees per second, always the same way, until within 5 degrees,
		// then snaps exactly.
		while(angle > 5) {
			transform.Rotate(Vector3.forward, 180.0f * Time.deltaTime);

			angle = Vector3.Angle(transform.right, dst);
			yield return null;
		}
		transform.right = dst;
	}

	IEnumerator ScaleUpDown()
	{
		float accumTime = 0.0f;
		float maxSize = 1.0f;
		float alphaFrom = 0.0f;
		TweenAlpha tweener = GetComponent<TweenAlpha>();
		while(accumTime < 1.0f) {
			accumTime += Time.deltaTime;
			// Follows a sine over 0 to 180 degrees, so size peaks at double around half a second;
			// for example, width 100 gives 200.
			float sin = Mathf.Sin(180 * accumTime * Mathf.Deg2Rad) * maxSize;
			sprite.width = (int)(width * (1.0f + sin));
			sprite.height = (int)(height * (1.0f + sin));
			// While pulsing, the alpha tween stays off and alpha is held at 1. The tween is
			// re-enabled afterwards.
			if(tweener) {
				tweener.enabled = false;
				sprite.alpha = 1.0f;
			}
			yield return null;
		}

		if(tweener)  {
			tweener.enabled = true;
		}
		sprite.width = (int)width;
		sprite.height = (int)height;
	}


}
