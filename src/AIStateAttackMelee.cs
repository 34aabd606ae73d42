/*
 * Melee attack state: it runs the shared attack update, and its attack result damages the castle
 * by the enemy's damage value.
 */
using UnityEngine;

public class AIStateAttackMelee : AIStateAttack {
	public AIStateAttackMelee ()
	{
		m_state = State.Attacking;
	}
	
	override public void Update (AIEnemy enemy)
	{
		base.Update (enemy);

	}

	override public void ApplyAttackResult(AIEnemy enemy)
	{
		GameManager.GetInstance().GetCastle().ApplyDamage(enemy.Damage, enemy.CachedTransform.localPosition);
	}
}
