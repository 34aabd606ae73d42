using UnityEngine;

/// <summary>
/// An enemy that summons SummonUnit from the pool at SpawnPosition instead of attacking the castle.
/// </summary>
public class AIEnemySummoner : AIEnemy
{
    [SerializeField] private Transform m_spawnPosition;
    [SerializeField] private GameObject m_summonUnit;
    [SerializeField] private GameObject m_spawnEffect;

    public Transform SpawnPosition
    {
        get
        {
            return m_spawnPosition;
        }
    }

    public GameObject SummonUnit
    {
        get
        {
            return m_summonUnit;
        }
    }

    public void PlaySpawnEffect()
    {
        PoolBoss.SpawnInPool(m_spawnEffect.transform, m_spawnPosition.position, Quaternion.identity);
    }

    protected override AIState GetAttackState()
    {
        return AIStatesContainer.GetInstance().StateSummon;
    }
}
