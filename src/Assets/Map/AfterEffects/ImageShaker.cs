/*
 * Shakes the attached object by chaining short position tweens around its saved local position,
 * each tween's finish callback starting the next step, and optionally sets a random z-rotation per
 * step. The static Shake entry finds a scene instance, sets its parameters and starts it. When the
 * steps run out, the saved pose is restored.
 */
using UnityEngine;

public class ImageShaker : MonoBehaviour {
	public float shakeDistance { set {mShakeDistance = value; } }
	public float shakeRange { set {mShakeRange = value; } }
	public int shakeCount { set {mShakeCount = value; } }
	public float shakeAngleRange { set { mShakeAngleRange = value;} }
	
	/// <summary>
	/// Cached on the first Shake call and shared by every later caller.
	/// </summary>
	private static ImageShaker shaker;
	
	private float mShakeDistance;
	private float mShakeRange;
	private int mShakeCount;
	private int currentShakeCount;
	private float mShakeAngleRange;
	private int prevDirectionValue = 0;
	private Vector3 originPosition;
	private Quaternion originAngle;
	
	#region ImageShaker settings
	public bool destroyAfterEnd;
	#endregion ImageShaker settings
	
	/// <summary>
	/// Returns false when no ImageShaker exists in the scene. Parameters are assigned even if a
	/// shake is already running, so the remaining steps use the new values.
	/// </summary>
	public static bool Shake(int _count, float _distance, float _range, float _angleRange)
	{
		if(shaker == null)
		{
			shaker = FindObjectOfType(typeof(ImageShaker)) as ImageShaker;
		}
		if(shaker != null)
		{
			shaker.shakeDistance = _distance;
			shaker.shakeRange = _range;
			shaker.shakeCount = _count;
			shaker.shakeAngleRange = _angleRange;
			shaker.shakeStart();
			return true;
		}
		return false;
	}
	
	public void shakeStart()
	{
		// A nonzero count means a shake is in progress; restarting would save the displaced pose
		// as the origin.
		if(currentShakeCount != 0)
			return;
		originPosition = gameObject.transform.localPosition;
		originAngle = gameObject.transform.localRotation;
		moveStart();
	}
	
	private void moveStart()
	{
		// Post-increment: with a count of 3, calls one to three tween and the fourth call ends the
		// shake.
		if(currentShakeCount++ >= mShakeCount)
		{
			shakeEnded();
			return;
		}
		
		// Duration grows with each step: with a count of 4, step 1 lasts 0.0225 s and step 4 lasts
		// 0.045 s.
		float time = Mathf.Sqrt(currentShakeCount) * 0.045f/ Mathf.Sqrt(mShakeCount);
		
		float offsetX = Random.Range(mShakeDistance - mShakeRange, mShakeDistance + mShakeRange);
		float offsetY = Random.Range(mShakeDistance - mShakeRange, mShakeDistance + mShakeRange);
		
		// Cycles the quadrant: 1 gives (+x, −y), 2 gives (−x, +y), 3 gives (+x, +y) and 0 gives
		// (−x, −y).
		int nextValue = currentShakeCount % 4;
		
		if(nextValue % 2 == 0)
		{
			offsetX *= -1;
		}
		if(nextValue < 2)
		{
			offsetY *= -1;
		}
		
	
		
		prevDirectionValue = nextValue;
		
		
		Vector3 movePos = originPosition + new Vector3(offsetX, offsetY, 0f);
		
		TweenPosition tween = TweenPosition.Begin(gameObject, time, movePos);
		// The tween calls moveStart by name when it finishes, which chains the steps.
		tween.callWhenFinished = "moveStart";
		tween.eventReceiver = gameObject;
		
		
		
		if(mShakeAngleRange > 0)
		{
			float offsetAngle = Random.Range(-mShakeAngleRange, mShakeAngleRange);
			
			gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, offsetAngle));
		}
	}
	
	private void shakeEnded()
	{
		gameObject.transform.localPosition = originPosition;
		gameObject.transform.localRotation = originAngle;
		// Resetting to zero lets the next shakeStart run.
		currentShakeCount = 0;
		prevDirectionValue = -1;
		if(destroyAfterEnd)
			Destroy(this);
	}
}
