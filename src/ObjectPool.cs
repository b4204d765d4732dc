/*
 * Reuses inactive copies of prefabs. CreatePool fills a list for each prefab, parented under the
 * pool. Spawn takes the first live copy from that list, or instantiates one when none is left, and
 * records which prefab the copy came from. Recycle uses that record to return the copy to its
 * list. The pool is a single component, found or created on first use of instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of pooled prefabs for reuse. A prefab is pooled once a pool was made for it
/// (InitStartupPools over startupPools); Spawn of any other prefab instantiates it and Recycle destroys it.
/// </summary>
public sealed class ObjectPool : MonoBehaviour
{
    public List<StartupPool> startupPools = new List<StartupPool>();

    static ObjectPool _instance;
    /// <summary>
    /// Free copies for each prefab. A key exists only for prefabs passed to CreatePool, and a list
    /// may hold copies destroyed elsewhere, which Spawn skips.
    /// </summary>
    Dictionary<GameObject, List<GameObject>> pooledObjects = new Dictionary<GameObject, List<GameObject>>();
    /// <summary>
    /// Maps each active copy handed out by Spawn to its prefab. Recycle pools only objects found
    /// here, so a second Recycle of the same object finds no entry and destroys it.
    /// </summary>
    Dictionary<GameObject, GameObject> spawnedObjects = new Dictionary<GameObject, GameObject>();
    bool startupPoolsCreated;

    public static ObjectPool instance
    {
        get
        {
            if (_instance != null)
                return _instance;

            // A pool already in the scene is preferred before a new one is created.
            _instance = Object.FindObjectOfType<ObjectPool>();
            if (_instance != null)
                return _instance;

            GameObject obj = new GameObject("ObjectPool");
            _instance = obj.AddComponent<ObjectPool>();
            return _instance;
        }
    }

    void Awake()
    {
        // A pool that wakes later replaces the one held in _instance.
        _instance = this;
    }

    public void InitStartupPools()
    {
        // Later calls do nothing, even if startupPools has changed since the first call.
        if (startupPoolsCreated)
            return;
        startupPoolsCreated = true;

        if (startupPools != null)
        {
            foreach (StartupPool startupPool in startupPools)
            {
                CreatePool(startupPool.prefab, startupPool.size);
            }
        }
    }

    public static void CreatePool(GameObject prefab, int initialPoolSize)
    {
        // A second CreatePool for the same prefab keeps the first list and its size. A size of
        // zero or less registers an empty list, so every Spawn instantiates while the copies can
        // still be recycled.
        if (prefab == null || instance.pooledObjects.ContainsKey(prefab))
            return;

        List<GameObject> list = new List<GameObject>();
        instance.pooledObjects.Add(prefab, list);
        for (int i = 0; i < initialPoolSize; i++)
        {
            GameObject obj = Object.Instantiate(prefab);
            obj.transform.SetParent(instance.transform);
            obj.SetActive(false);
            list.Add(obj);
        }
    }

    public static GameObject Spawn(GameObject prefab)
    {
        List<GameObject> list;
        GameObject obj;
        if (instance.pooledObjects.TryGetValue(prefab, out list))
        {
            obj = null;
            // Takes from the front and drops entries Unity reports as destroyed. If all of them
            // are gone, the list ends empty and a fresh instance is made below.
            while (obj == null && list.Count > 0)
            {
                obj = list[0];
                list.RemoveAt(0);
            }
            if (obj == null)
            {
                obj = Object.Instantiate(prefab);
            }
            // The copy is detached from the pool object while in use.
            obj.transform.SetParent(null);
            obj.SetActive(true);
            instance.spawnedObjects.Add(obj, prefab);
            return obj;
        }

        return Object.Instantiate(prefab);
    }

    public static void Recycle(GameObject obj)
    {
        GameObject prefab;
        if (instance.spawnedObjects.TryGetValue(obj, out prefab))
        {
            instance.spawnedObjects.Remove(obj);
            instance.pooledObjects[prefab].Add(obj);
            obj.transform.SetParent(instance.transform);
            obj.SetActive(false);
        }
        else
        {
            // Objects that did not come from a pooled Spawn are destroyed instead.
            Object.Destroy(obj);
        }
    }
}
