// Stands in for the After Effects importer plug-in's AfterEffectAnimation: plays its frames over `duration`.
using UnityEngine;

public class AfterEffectAnimation : MonoBehaviour
{
	// the imported clip's frame count and length
	public int framesCount = 30;
	public float duration = 2f;
	public int currentFrame;
	public bool isPlaying { get; private set; }
	private float time;

	public void Play()
	{
		time = currentFrame * duration / framesCount;
		isPlaying = true;
	}

	public void Stop()
	{
		isPlaying = false;
	}

	void Update()
	{
		if (!isPlaying) return;
		time += Time.deltaTime;
		currentFrame = Mathf.Min((int)(time * framesCount / duration), framesCount - 1);
		if (time >= duration) isPlaying = false;
	}
}
