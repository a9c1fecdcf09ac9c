/*
 * Hides the sprite on Awake and stores its resting position, a point 50 units higher and a 0.2
 * second time; aniStart and aniStop do nothing.
 */
using UnityEngine;

public class SceneTransformObject : MonoBehaviour
{
    public UISprite aniSprite;
    private Vector3 upPosition;
    private Vector3 downPosition;
    private float bounceTime;
    private bool playing;

    void Awake()
    {
        aniSprite.alpha = 0f;
        downPosition = aniSprite.transform.localPosition;
        upPosition = downPosition;
        upPosition.y += 50f;
        bounceTime = 0.2f;
    }

    public void aniStart()
    {
    }

    public void aniStop()
    {
    }
}
