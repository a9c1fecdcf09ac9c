using UnityEngine;

/**
 * @brief     loading 상태를 묘사하는 객체 class
 */
public class SceneLoadingObject : MonoBehaviour
{
    public UISprite sp;

    void Update()
    {
        // -360 * Deg2Rad * 10 is about -62.8 degrees per second around the z axis.
        sp.transform.Rotate(Vector3.forward, -360.0f * Mathf.Deg2Rad * 10.0f * Time.deltaTime);
    }
}
