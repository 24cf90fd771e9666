// Replacement for the outside object pool behind CreatePool / Spawn (not its code): pooled clones
// wait inactive; Spawn takes one (or makes a new one when none is left), places it and activates it.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
    static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    static List<GameObject> Pool(GameObject prefab)
    {
        if (!pools.TryGetValue(prefab, out List<GameObject> pool))
            pools[prefab] = pool = new List<GameObject>();
        return pool;
    }

    public static void CreatePool(this GameObject prefab, int size)
    {
        List<GameObject> pool = Pool(prefab);
        while (pool.Count < size)
        {
            GameObject clone = Object.Instantiate(prefab);
            clone.SetActive(false);
            pool.Add(clone);
        }
    }

    public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position)
    {
        List<GameObject> pool = Pool(prefab);
        GameObject obj = pool.Find(o => !o.activeSelf);
        if (obj == null)
        {
            obj = Object.Instantiate(prefab);
            pool.Add(obj);
        }
        obj.transform.parent = parent;
        obj.transform.position = parent == null ? position : parent.position + position;
        obj.SetActive(true);
        return obj;
    }

    public static GameObject Spawn(this GameObject prefab, Vector3 position)
    {
        return Spawn(prefab, null, position);
    }

    public static T Spawn<T>(this T prefab, Transform parent, Vector3 position) where T : Component
    {
        return Spawn(prefab.gameObject, parent, position).GetComponent<T>();
    }
}
