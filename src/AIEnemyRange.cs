using UnityEngine;

/// <summary>
/// An enemy that attacks from afar with projectiles fired from ProjectileOrigin.
/// </summary>
public class AIEnemyRange : AIEnemy
{
    [SerializeField] private Transform m_projectileOrigin;
    [SerializeField] private GameObject m_projectilePrefab;

    public Transform ProjectileOrigin
    {
        get
        {
            return m_projectileOrigin;
        }
    }

    public GameObject ProjectilePrefab
    {
        get
        {
            return m_projectilePrefab;
        }
    }

    protected override AIState GetAttackState()
    {
        return AIStatesContainer.GetInstance().StateAttackRange;
    }
}
