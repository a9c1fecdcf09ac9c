/*
 * Returns the first object of type T found in the scene and caches it. The search runs again
 * whenever the cache compares equal to null, which with Unity's equality includes a destroyed
 * object.
 */
using UnityEngine;

public class SceneSingleton<T> : MonoBehaviour where T : Object
{
    private static T __instance;

    public static T Instance
    {
        get
        {
            if (__instance == null)
            {
                __instance = (T)FindObjectOfType(typeof(T));
            }

            return __instance;
        }
    }
}
