/*
 * Returns the object to GameObjectPool a set number of seconds after each enable.
 */
using System.Collections;
using UnityEngine;

public class SelfDestroyTimer : MonoBehaviour
{
    public float time = 2.5f;

    void OnEnable()
    {
        // Stopping first restarts the countdown rather than running two.
        StopCoroutine(((System.Func<IEnumerator>)SelfDestroy).Method.Name);
        StartCoroutine(((System.Func<IEnumerator>)SelfDestroy).Method.Name);
    }

    IEnumerator SelfDestroy()
    {
        yield return new WaitForSeconds(time);

        GameObjectPool.Destroy(gameObject);
    }
}
