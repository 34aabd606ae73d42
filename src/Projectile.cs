using UnityEngine;

/// <summary>
/// Once activated, flies along its forward until it reaches the castle, hits it for Damage and goes
/// back to the pool.
/// </summary>
public class Projectile : MonoBehaviour
{
    [SerializeField] private float m_speed = 10;

    private bool m_flying;

    public float Damage { get; set; }

    public string OwnerTag { get; set; }

    public void ActivateProjectile()
    {
        m_flying = true;
    }

    private void Update()
    {
        if (!m_flying)
        {
            return;
        }

        transform.position += transform.forward * (m_speed * Time.deltaTime);

        Castle castle = GameManager.GetInstance().GetCastle();
        if (transform.position.x <= castle.transform.position.x)
        {
            castle.ApplyDamage(Damage, transform.position);
            m_flying = false;
            PoolBoss.Despawn(transform);
        }
    }
}
