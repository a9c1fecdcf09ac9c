/*
 * Clears a trail by setting its time to 0 until the end of the frame and then restoring the old
 * value. The coroutine runs on the given MonoBehaviour, which must stay active until then or the
 * time stays 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class TrailRendererExtensions
{
	public static void Reset(this TrailRenderer trail, MonoBehaviour instance)
	{
		instance.StartCoroutine(ResetTrail(trail));
	}
	
	private static IEnumerator ResetTrail(TrailRenderer trail)
	{
		var trailTime = trail.time;
		
		trail.time = 0;
		
		yield return new WaitForEndOfFrame();
		
		trail.time = trailTime;
	}
}
