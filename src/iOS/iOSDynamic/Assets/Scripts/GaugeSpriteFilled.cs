/*
 * Animates a UISprite fill amount toward a target with constant deceleration, stepped each frame
 * in Update.
 */
using UnityEngine;

public class GaugeSpriteFilled : MonoBehaviour {
	UISprite filledSprite = null;
	
	private float aniTime;
	private float acceleration;
	private float velocity;
	private float destPercent;
	private float direction;

	private bool	animating;

	private void Awake()
	{
		aniTime = 0.5f;
		filledSprite = gameObject.GetComponent<UISprite>();
	}

	private void Update()
	{
		if (animating)
		{
			float	frameTime = Time.deltaTime;
			float	progress = velocity * frameTime;
			
			percent += progress;
			// Multiplying both sides by the ±1 direction lets one comparison detect arrival for
			// rising and falling fills.
			if (filledSprite.fillAmount * direction >= destPercent * direction)
			{
				percent = destPercent;
				animating = false;
			}
			else
			{
				velocity += acceleration * frameTime;
			}
		}
	}
	
	#region Setter
	public float percent
	{
		get { return filledSprite.fillAmount; }
		set { filledSprite.fillAmount = value; }
	}
	
	
	
	public void setPercent(float _percent, bool _animated)
	{
		if (!_animated)
		{
			percent = _percent;
		}
		else
		{
			float	progress = _percent - percent;
			if (progress == 0)
			{
				setPercent(_percent, false);
				return;
			}
			
			if (animating)
			{
				animating = false;
			}
			
			direction = progress / Mathf.Abs(progress);
			
			// Under this deceleration, the distance covered over aniTime is v·T/2, which is 1.005
			// times the gap, so the target is reached just before the time runs out. For example,
			// going from 0.2 to 0.8 gives v = 2.412/s and an acceleration of -4.824/s².
			velocity = 2.01f * progress / (aniTime);
			acceleration = (velocity / aniTime) * -1;
			
			destPercent = _percent;
			animating = true;
		}
	}
	#endregion
}
