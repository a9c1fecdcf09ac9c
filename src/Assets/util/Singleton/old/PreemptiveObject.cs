/*
 * On Awake, destroys its own GameObject if another PreemptiveObject sits on a GameObject with a
 * MonoBehaviour of the same type as one here, leaving out the PreemptiveObject type itself.
 * Combined with DontDestroyOnLoad, the first copy survives scene loads and a copy that arrives in
 * a later scene removes itself.
 */
using System;
using UnityEngine;

[AddComponentMenu("Matrix/Core/PreemptiveObject")]
public class PreemptiveObject : MonoBehaviour
{
    public bool dontDestroyOnLoad = true;

    void Awake()
    {
        if (dontDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }

        if (CheckOtherPreemptives())
        {
            if (Application.isPlaying)
            {
                // Destroy is deferred to the end of the frame during play; DestroyImmediate is
                // needed in edit mode, where Destroy isn't allowed.
                Destroy(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }
    }

    private bool CheckOtherPreemptives()
    {
        UnityEngine.Object[] components1 = GetComponents<MonoBehaviour>();
        // The result includes this object, which the loop skips.
        PreemptiveObject[] objs = FindObjectsOfType(typeof(PreemptiveObject)) as PreemptiveObject[];
        foreach (PreemptiveObject obj in objs)
        {
            if (this == obj)
            {
                continue;
            }

            UnityEngine.Object[] components2 = obj.GetComponents<MonoBehaviour>();
            if (!CheckMutualExclusive(components1, components2))
            {
                return true;
            }
        }

        return false;
    }

    private bool CheckMutualExclusive(UnityEngine.Object[] objs1, UnityEngine.Object[] objs2)
    {
        foreach (UnityEngine.Object obj1 in objs1)
        {
            foreach (UnityEngine.Object obj2 in objs2)
            {
                // PreemptiveObject types are skipped on both sides. If this object has
                // AudioSourceManager and the other has it too, a match returns false and this
                // object is destroyed; if this object has no other MonoBehaviour, it never counts
                // as a duplicate.
                if (obj1.GetType() == this.GetType())
                {
                    continue;
                }
                if (obj2.GetType() == this.GetType())
                {
                    continue;
                }
                if (obj1.GetType() == obj2.GetType())
                {
                    return false;
                }
            }
        }

        return true;
    }
}
