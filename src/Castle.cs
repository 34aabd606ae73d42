using UnityEngine;

/// <summary>
/// The castle the enemies walk to; their attacks lower its health, down to 0.
/// </summary>
public class Castle : MonoBehaviour
{
    [SerializeField] private float m_maxHealth = 100;

    private float m_health;

    public float Health
    {
        get
        {
            return m_health;
        }
    }

    private void Awake()
    {
        m_health = m_maxHealth;
    }

    /// <summary>
    /// hitPoint is where the blow lands on the castle.
    /// </summary>
    public void ApplyDamage(float damage, Vector3 hitPoint)
    {
        m_health = Mathf.Clamp(m_health - damage, 0, m_maxHealth);
    }
}
