/*
 * Hands out pooled instances by prefab name and takes them back. Awake registers the inspector
 * prefabs, and AddPool can register more later. GetObject pulls from the named queue, or creates a
 * new instance when the queue is empty, then activates it. StoreObject deactivates an object,
 * parents it here and queues it under its name with "(Clone)" removed. The prefabs and
 * storedObjects dictionaries share the same name keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances instead of creating and destroying them. Pools are keyed by prefab name; an
/// object stored is deactivated and kept under this object until it is asked for again.
/// </summary>
public class PoolHandler : ReferenceSingleton<PoolHandler>
{
    [SerializeField] private List<GameObject> prefabsToPool = new List<GameObject>();

    private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    private readonly Dictionary<string, Queue<GameObject>> storedObjects = new Dictionary<string, Queue<GameObject>>();

    protected override void Awake()
    {
        base.Awake();
        // Prefabs that are null or share a name with one already added are skipped by AddPool.
        for (int i = 0; i < prefabsToPool.Count; i++)
        {
            AddPool(prefabsToPool[i]);
        }
    }

    /// <summary>
    /// Does nothing when a pool with the prefab's name already exists.
    /// </summary>
    public void AddPool(GameObject prefab)
    {
        if (prefab == null || prefabs.ContainsKey(prefab.name)) return;
        prefabs.Add(prefab.name, prefab);
        storedObjects.Add(prefab.name, new Queue<GameObject>());
    }

    /// <summary>
    /// Returns null when no pool has that name. A storeDelay above 0 stores the object again after
    /// that many seconds.
    /// </summary>
    public GameObject GetObject(string prefabName, float storeDelay = 0)
    {
        GameObject obj = TakeObject(prefabName);
        if (obj == null) return null;
        obj.SetActive(true);
        // The delay uses WaitForSeconds, which runs on scaled time, so while timeScale is 0 the
        // object is not stored.
        if (storeDelay > 0) StoreObject(obj, storeDelay);
        return obj;
    }

    public GameObject GetObject(string prefabName, Vector3 position, float storeDelay = 0)
    {
        GameObject obj = TakeObject(prefabName);
        if (obj == null) return null;
        obj.transform.position = position;
        obj.SetActive(true);
        if (storeDelay > 0) StoreObject(obj, storeDelay);
        return obj;
    }

    public GameObject GetObject(string prefabName, Transform parent)
    {
        GameObject obj = TakeObject(prefabName);
        if (obj == null) return null;
        // Passing false keeps the pooled object's local position, rotation and scale under the new
        // parent.
        obj.transform.SetParent(parent, false);
        obj.SetActive(true);
        return obj;
    }

    public void StoreObject(GameObject obj)
    {
        if (obj == null) return;
        // An object named "Spark(Clone)" is stored in the "Spark" pool.
        string key = PoolName(obj);
        if (!storedObjects.TryGetValue(key, out Queue<GameObject> queue))
        {
            // A name with no registered prefab still gets a queue, so its objects can be reused,
            // but TakeObject cannot create new ones once that queue is empty.
            queue = new Queue<GameObject>();
            storedObjects.Add(key, queue);
        }
        obj.SetActive(false);
        obj.transform.SetParent(transform, false);
        // Storing the same object twice does not queue it twice.
        if (!queue.Contains(obj)) queue.Enqueue(obj);
    }

    public void StoreObject(GameObject obj, float delay)
    {
        StartCoroutine(StoreObjectAfterDelay(obj, delay));
    }

    private IEnumerator StoreObjectAfterDelay(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        StoreObject(obj);
    }

    private GameObject TakeObject(string prefabName)
    {
        if (!storedObjects.TryGetValue(prefabName, out Queue<GameObject> queue)) return null;
        while (queue.Count > 0)
        {
            GameObject stored = queue.Dequeue();
            // Queued objects that were destroyed compare equal to null and are dropped.
            if (stored != null)
            {
                stored.transform.SetParent(null, true);
                return stored;
            }
        }
        if (!prefabs.TryGetValue(prefabName, out GameObject prefab)) return null;
        GameObject created = Instantiate(prefab);
        // Instantiate appends "(Clone)", so the new instance is renamed to the pool name, which
        // PoolName maps straight back to this pool.
        created.name = prefabName;
        return created;
    }

    private static string PoolName(GameObject obj)
    {
        return obj.name.Replace("(Clone)", "").Trim();
    }
}
