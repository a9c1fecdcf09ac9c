/*
 * Each time the object is enabled, it saves the trail's time and calls the trail's Reset with this
 * component. Disabling restores that saved time.
 */
using UnityEngine;

public class GreenFireFlash : MonoBehaviour
{
    public TrailRenderer trail;
    public float       trailTime;

    void OnEnable()
    {
        this.trailTime  = this.trail.time;
        this.trail.Reset(this);
	}

	void OnDisable()
	{
		this.trail.time = this.trailTime;
	}
}
