/*
 * Jitters the object's local rotation about the z axis at a fixed interval until stopped, then
 * restores the rotation captured in Awake; with autoShake set, shaking starts itself in Start.
 */
using UnityEngine;

public class RoughImageShaker : MonoBehaviour
{
    Vector3 originScale;
    Vector3 originPosition;
    Quaternion originRotation;
    float shakingTime;

    public bool autoShake = false;

    void Awake()
    {
        originScale = gameObject.transform.localScale;
        originPosition = gameObject.transform.localPosition;
        originRotation = gameObject.transform.localRotation;

        // Delay in seconds between jitter steps, so about 12 new angles a second.
        shakingTime = 0.085f;
    }

    // Use this for initialization
    void Start()
    {
        if (autoShake) {
            startShake();
        }
    }

    void setShaking()
    {
        float randAngle = UnityEngine.Random.Range(-8f, 8f);
        Quaternion rot = Quaternion.Euler(new Vector3(0, 0, randAngle));

        float randScale = UnityEngine.Random.Range(0.94f, 1.05f);
        Vector3 scale = originScale * randScale;

        float x = UnityEngine.Random.Range(-3f, 3f);
        float y = UnityEngine.Random.Range(-3f, 3f);
        Vector3 pos = originPosition + new Vector3(x, y, 0);

        // The random angle replaces the rotation outright rather than offsetting originRotation.
        gameObject.transform.localRotation = rot;
        // Each step reschedules itself by name, so the chain runs until CancelInvoke stops every
        // pending call; a second startShake adds a parallel chain.
        this.Invoke("setShaking", shakingTime);
    }

    public void startShake()
    {
        setShaking();
    }

    public void stopShake()
    {
        CancelInvoke("setShaking");

        gameObject.transform.localRotation = originRotation;
    }
}
