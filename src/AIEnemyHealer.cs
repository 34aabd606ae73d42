using UnityEngine;

/// <summary>
/// An enemy that heals its wounded allies instead of attacking the castle.
/// </summary>
public class AIEnemyHealer : AIEnemy
{
    [SerializeField] private GameObject m_healingFX;

    /// <summary>
    /// The living enemy of the level, other than this one, with the lowest health under its
    /// maximum; null when none is wounded.
    /// </summary>
    public AIEnemy TargetToHeal
    {
        get
        {
            AIEnemy target = null;
            foreach (AIEnemy enemy in GameManager.GetInstance().Enemies)
            {
                if (enemy != this && !enemy.IsDead && enemy.CurrentHealth > 0 && enemy.CurrentHealth < enemy.MaxHealth
                    && (target == null || enemy.CurrentHealth < target.CurrentHealth))
                {
                    target = enemy;
                }
            }
            return target;
        }
    }

    public GameObject GetHealingFX()
    {
        return m_healingFX;
    }

    protected override AIState GetAttackState()
    {
        return TargetToHeal != null ? AIStatesContainer.GetInstance().StateHeal : null;
    }
}
