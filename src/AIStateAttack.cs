using UnityEngine;

/// <summary>
/// Attack timing shared by melee, range, heal and summon: once the enemy's own timer reaches its
/// attack rate, the attack clip plays and the derived state applies the result.
/// </summary>
public abstract class AIStateAttack : AIState
{
    override public void Update(AIEnemy enemy)
    {
        enemy.AttackTimer += Time.deltaTime;
        if (enemy.AttackTimer >= enemy.AttackRate)
        {
            enemy.AttackTimer -= enemy.AttackRate;
            enemy.AnimationController.PlayAttack();
            ApplyAttackResult(enemy);
        }
    }

    public abstract void ApplyAttackResult(AIEnemy enemy);
}
