using UnityEngine;

/// <summary>
/// An enemy that walks toward the castle in negative x and attacks it once in reach. It runs its
/// current state each frame; the pool reuses it, so every enable starts it afresh.
/// </summary>
[RequireComponent(typeof(AIAnimationController))]
public class AIEnemy : MonoBehaviour
{
    public enum ATTACK_STATE
    {
        IDLE,
        ATTACKING
    }

    [SerializeField] private float m_maxHealth = 100;
    [SerializeField] private float m_damage = 10;
    [SerializeField] private float m_speed = 1;
    [SerializeField] private float m_attackRate = 1;
    [SerializeField] private float m_attackDistance = 1;

    private float m_currentHealth;
    private AIState m_state;
    private AIAnimationController m_animationController;
    private Transform m_cachedTransform;

    public AIAnimationController AnimationController
    {
        get
        {
            return m_animationController;
        }
    }

    public Transform CachedTransform
    {
        get
        {
            return m_cachedTransform;
        }
    }

    public AIState CurrentState
    {
        get
        {
            return m_state;
        }
    }

    public float Damage
    {
        get
        {
            return m_damage;
        }
    }

    public float CurrentSpeed
    {
        get
        {
            return m_speed;
        }
    }

    public float CurrentHealth
    {
        get
        {
            return m_currentHealth;
        }
    }

    public float MaxHealth
    {
        get
        {
            return m_maxHealth;
        }
    }

    public float AttackRate
    {
        get
        {
            return m_attackRate;
        }
    }

    /// <summary>
    /// Seconds gathered toward the next attack; kept per enemy, as the attack states are shared.
    /// </summary>
    public float AttackTimer { get; set; }

    public bool IsDead { get; set; }

    public ATTACK_STATE AttackState { get; set; }

    private void Awake()
    {
        m_cachedTransform = transform;
        m_animationController = GetComponent<AIAnimationController>();
    }

    private void OnEnable()
    {
        m_currentHealth = m_maxHealth;
        IsDead = false;
        AttackTimer = 0;
        AttackState = ATTACK_STATE.IDLE;
        SetState(AIStatesContainer.GetInstance().StateMove);
    }

    private void Update()
    {
        AIStatesContainer states = AIStatesContainer.GetInstance();
        if ((m_state == states.StateMove || m_state == states.StateIdle) && AttackState == ATTACK_STATE.IDLE
            && m_cachedTransform.position.x <= GameManager.GetInstance().GetCastle().transform.position.x + m_attackDistance)
        {
            AIState attackState = GetAttackState();
            if (attackState != null)
            {
                SetState(attackState);
                AttackState = ATTACK_STATE.ATTACKING;
            }
            else
            {
                // Nothing to attack yet: wait at the castle rather than walk past it.
                SetState(states.StateIdle);
            }
        }

        m_state.Update(this);
    }

    /// <summary>
    /// The state this kind of enemy attacks with, or null while it has nothing to attack.
    /// </summary>
    protected virtual AIState GetAttackState()
    {
        return AIStatesContainer.GetInstance().StateAttackMelee;
    }

    public void SetState(AIState state)
    {
        m_state = state;
    }

    /// <summary>
    /// Negative damage heals, up to full health; isHeal only marks the number as a heal. At 0 health
    /// the enemy dies, unless it is stunned: the stun state sends it to die itself.
    /// </summary>
    public void ApplyDamage(float damage, bool isHeal)
    {
        m_currentHealth -= damage;
        if (m_currentHealth > m_maxHealth)
        {
            m_currentHealth = m_maxHealth;
        }

        AIStatesContainer states = AIStatesContainer.GetInstance();
        if (m_currentHealth <= 0 && m_state != states.StateStuned)
        {
            SetState(states.StateDie);
        }
    }

    public void OnDeath()
    {
        GameManager.GetInstance().OnEnemyDeath(this);
    }
}
