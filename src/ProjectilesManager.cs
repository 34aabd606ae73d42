using UnityEngine;

/// <summary>
/// Hands out projectiles from the pool.
/// </summary>
public class ProjectilesManager : MonoBehaviour
{
    public static ProjectilesManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public Transform CreateProjectile(GameObject prefab)
    {
        return PoolBoss.SpawnInPool(prefab.transform, Vector3.zero, Quaternion.identity);
    }
}
