// Replacement for PoolBoss of the Core GameKit add-on (not rebuilt): a pool of clones per prefab.
// Despawned clones are kept inactive and handed out again before any new one is made.
using System.Collections.Generic;
using UnityEngine;

public static class PoolBoss
{
    private static readonly Dictionary<Transform, Stack<Transform>> s_despawned = new Dictionary<Transform, Stack<Transform>>();
    private static readonly Dictionary<Transform, Transform> s_prefabOf = new Dictionary<Transform, Transform>();

    public static Transform SpawnInPool(Transform prefab, Vector3 position, Quaternion rotation)
    {
        Transform clone;
        if (s_despawned.TryGetValue(prefab, out Stack<Transform> despawned) && despawned.Count > 0)
        {
            clone = despawned.Pop();
        }
        else
        {
            clone = Object.Instantiate(prefab);
            s_prefabOf[clone] = prefab;
        }
        clone.position = position;
        clone.rotation = rotation;
        clone.gameObject.SetActive(true);
        return clone;
    }

    /// <summary>
    /// Deactivates the object; a clone of this pool is kept for its prefab's next spawn.
    /// </summary>
    public static void Despawn(Transform clone)
    {
        clone.gameObject.SetActive(false);
        if (s_prefabOf.TryGetValue(clone, out Transform prefab))
        {
            if (!s_despawned.ContainsKey(prefab))
            {
                s_despawned[prefab] = new Stack<Transform>();
            }
            s_despawned[prefab].Push(clone);
        }
    }
}
