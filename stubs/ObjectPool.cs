// Stand-in for the object pool plug-in: Spawn reuses a recycled instance of the prefab, else
// instantiates one; Recycle deactivates an instance and keeps it for the next Spawn.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
    static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
    static Dictionary<GameObject, Stack<GameObject>> recycled = new Dictionary<GameObject, Stack<GameObject>>();

    public static GameObject Spawn(this GameObject prefab, Vector3 position)
    {
        GameObject go = recycled.TryGetValue(prefab, out var free) && free.Count > 0 ? free.Pop() : Object.Instantiate(prefab);
        prefabOf[go] = prefab;
        go.transform.position = position;
        go.SetActive(true);
        return go;
    }

    public static void Recycle(this GameObject go)
    {
        go.SetActive(false);
        GameObject prefab = prefabOf[go];
        if (!recycled.ContainsKey(prefab))
            recycled[prefab] = new Stack<GameObject>();
        recycled[prefab].Push(go);
    }
}
