/*
 * Spawns pooled effect objects and particle systems under a parent and forces their render queue
 * to 3200. It starts a coroutine that returns each effect to GameObjectPool once all its particles
 * stop. Every ShowEffect overload funnels into the last one, which refuses to spawn while the
 * SceneTransformManager it found reports a fade in progress. SceneTransformManager calls
 * destroyAllEffects before loading a new scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief 이펙트를 관리하는 class
 */
public class SceneEffectManager : MonoBehaviour
{
    //====================================================================================================
    #region SINGLETON
    // Singleton
    private static SceneEffectManager singleton = null;
    /// <summary>
    /// Found lazily and cached. If no manager exists yet, it logs a warning and returns null, and
    /// the search repeats on the next access.
    /// </summary>
    public static SceneEffectManager Instance
    {
        get
        {
            // Don't worry, FindObjectOfType isn't that slow.
            if (singleton == null)
            {
                SceneEffectManager instance = FindObjectOfType(typeof(SceneEffectManager)) as SceneEffectManager;
                if (instance == null) {
                    CGLog.Warning("CANNOT FIND GameSceneEffectManager");
                    return null;
                }
                singleton = instance;
            }
            return singleton;
        }
    }
    #endregion
    //----------------------------------------------------------------------------------------------------

    private SceneTransformManager transformManager;

    void Awake()
    {
        initEffectManager();
    }

    protected virtual void initEffectManager()
    {
        // A SceneTransformManager on the same GameObject is preferred; otherwise the first one in
        // the scene is used.
        transformManager = gameObject.GetComponent<SceneTransformManager>();
        if (transformManager == null) {
            transformManager = FindObjectOfType(typeof(SceneTransformManager))
                as SceneTransformManager;
        }
    }


    // 이펙트를 생성하는 함수
    public GameObject makeEffectObj(GameObject _effectObj, Vector3 _pos
                                    , GameObject _parent, bool _destroyAuto = true)
    {
        if (_effectObj == null) {
            return null;
        }
        
        GameObject effectObj = GameObjectPool.Instantiate(_effectObj);
        // _parent is dereferenced here, so callers must pass a non-null parent.
        if (effectObj.transform.parent != _parent.transform)  {
            effectObj.transform.parent = _parent.transform;
        }
        effectObj.transform.localScale = Vector3.one;
        effectObj.transform.localPosition = _pos;

        SetRenderQueueToEffect(effectObj);

        if (_destroyAuto) {
            // The coroutine is started by name taken from a delegate, so the name follows any
            // rename. The string overload is what lets one argument be passed.
            StartCoroutine(((System.Func<object, IEnumerator>)AutoDestroyEffect).Method.Name, effectObj);// 이펙트의 파티클이 끝나면 삭제되는 코루틴
        }

        return effectObj;
    }


    /// <summary>
    /// Places an existing object under parent with unit scale and the given local position, applies
    /// the render queue and always schedules it for auto-destruction.
    /// </summary>
    public GameObject SetPosition(GameObject obj, Vector3 position, Transform parent)
    {
        if (obj.transform.parent != parent) {
            obj.transform.parent = parent;
        }
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = position;

        SetRenderQueueToEffect(obj);

        StartCoroutine(((System.Func<object, IEnumerator>)AutoDestroyEffect).Method.Name, obj);

        return obj;
    }
    

    protected void SetRenderQueueToEffect(GameObject _effectObj)
    {
        // Every renderer in the hierarchy gets queue 3200. Because sharedMaterial is changed,
        // every object using the same material is affected.
        Component[] components = _effectObj.GetComponentsInChildren<Component>();
        foreach (Component comp in components) {
            if (comp.gameObject.renderer != null) {
                comp.gameObject.renderer.sharedMaterial.renderQueue = 3200;
            }
        }
    }


    // 파티클을 생성하는 함수
    public ParticleSystem ShowEffect(ParticleSystem _sample, Vector3 _pos, int _isWorldPosition = 0)
    {
        // Defaults used along the overload chain: no auto-play, no loop, and this manager's
        // GameObject as parent.
        return ShowEffect(_sample, _pos, false, _isWorldPosition);
    }

    public ParticleSystem ShowEffect(ParticleSystem _sample, Vector3 _pos, bool _autoPlay
                                     , int _isWorldPosition = 0)
    {
        return ShowEffect(_sample, _pos, _autoPlay, false, _isWorldPosition);
    }

    public ParticleSystem ShowEffect(ParticleSystem _sample, Vector3 _pos, bool _autoPlay
                                     , bool _loop, int _isWorldPosition = 0)
    {
        return ShowEffect(_sample, _pos, _autoPlay, _loop, gameObject, _isWorldPosition);
    }

    public ParticleSystem ShowEffect(ParticleSystem _sample, Vector3 _pos, bool _autoPlay
                                     , bool _loop, GameObject _parent
                                     , int _isWorldPosition = 0)
    {
        if (Instance == null || _sample == null) {
            return null;
        }

        if (transformManager != null) {
            if (!transformManager.effectAllowed) {
                return null;
            }
        }

        Vector3 pos = _pos;
        // Under a different parent, the z is replaced by this manager's local z. For example, with
        // the manager at z -10, (3, 4, 0) becomes (3, 4, -10).
        if (_parent != gameObject) {
            var parentPos = gameObject.transform.localPosition;
            pos.z = parentPos.z;
        }

        GameObject particleObj = GameObjectPool.Instantiate(_sample.gameObject);
        if (particleObj.transform.parent != _parent.transform) {
            particleObj.transform.parent = _parent.transform;
        }
        particleObj.transform.localScale = Vector3.one;
        // Only the value 1 means world position; any other value is treated as local.
        if (_isWorldPosition == 1) {
            particleObj.transform.position = pos;
        }
        else {
            particleObj.transform.localPosition = pos;
        }

        ParticleSystem particleSystem = particleObj.GetComponent<ParticleSystem>();
        if (particleSystem == null) {
            return null ;
        }

        particleSystem.loop = _loop;

        SetRenderQueueToEffect(particleObj);

        StartCoroutine(((System.Func<object, IEnumerator>)AutoDestroyEffect).Method.Name, particleObj);

        return particleSystem;
    }
    
    // 이펙트 파티클이 끝나면 삭제되는 코루틴
    protected IEnumerator AutoDestroyEffect(object obj)
    {
        GameObject effect = (GameObject)obj;
        SelfDestroyTimer timer = effect.GetComponent<SelfDestroyTimer>();
        if (timer) {
            Debug.Log(effect + " has self destroy timer!");
            yield break;
        }

        List<ParticleSystem> particleSystemList = new List<ParticleSystem>();
        Component[] allComponents = effect.GetComponentsInChildren<Component>();
        foreach (Component comp in allComponents) {
            if (comp is ParticleSystem) {
                particleSystemList.Add(comp.GetComponent<ParticleSystem>());
            }
        }

        ParticleSystem effectParticleSystem = effect.GetComponent<ParticleSystem>();
        if (effectParticleSystem != null) {
            particleSystemList.Add(effectParticleSystem);
        }

        if (particleSystemList.Count > 0) {
            bool isPlaying = true;
            // Checks once per fixed update; the scan stops at the first system still playing, and
            // the loop ends only when a pass finds none playing.
            while (isPlaying) {
                isPlaying = false;
                foreach (ParticleSystem particleSystem in particleSystemList) {
                    if (particleSystem != null && particleSystem.loop) {
                        yield break;
                    }
                    if (particleSystem != null && particleSystem.isPlaying) {
                        isPlaying = true;
                        break;
                    }
                }
                yield return new WaitForFixedUpdate();
            }
            
            GameObjectPool.Destroy(effect);
        }
    }


    public void destroyAllEffects()
    {
        // Each child of this manager is handed back to GameObjectPool.
        for (int i = 0; i < transform.childCount; ++i) {
            GameObjectPool.Destroy(transform.GetChild(i).gameObject);
        }
    }


    // 이펙트 루프 설정
    public static void setObjectLoop(GameObject _obj, bool _loop)
    {
        ParticleSystem[] particleSystems = _obj.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particleSystems) {
            particle.loop = _loop;
            particle.Play();
        }
    }
}
