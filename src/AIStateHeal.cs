/*
 * Healing state for healer enemies. Each update runs the shared attack update, then sends the
 * healer back to idle when it has no heal target or the target's health is zero or less. Its
 * attack result heals a living target by the healer's damage value. It shows one heal effect on
 * that target, reactivating an existing child effect rather than spawning another.
 */
using UnityEngine;

public class AIStateHeal : AIStateAttack 
{
	public AIStateHeal ()
	{
		m_state = State.Healing;
	}
	
	override public void Update (AIEnemy enemy)
	{
		base.Update (enemy);

		
		AIEnemyHealer healer = (AIEnemyHealer)enemy;

		AIEnemy targetToHeal = healer.TargetToHeal;

		if(targetToHeal!=null)
		{
			if(targetToHeal.CurrentHealth<=0)
			{		
				enemy.SetState(AIStatesContainer.GetInstance().StateIdle);
				enemy.AttackState = AIEnemy.ATTACK_STATE.IDLE;
				return;
			}
		}
		else
		{
			enemy.SetState(AIStatesContainer.GetInstance().StateIdle);
			enemy.AttackState = AIEnemy.ATTACK_STATE.IDLE;
		}
	}
	

	
	override public void ApplyAttackResult(AIEnemy enemy)
	{
		AIEnemyHealer healer = (AIEnemyHealer)enemy;

		AIEnemy targetToHeal = healer.TargetToHeal;

		//heal the target
		if (null != targetToHeal && !targetToHeal.IsDead)
		{
			
			// Negating the damage turns the damage call into a heal: a healer with Damage 10
			// applies -10.
			targetToHeal.ApplyDamage(-healer.Damage, true);//heal numbers
			
			GameObject healPrefab = healer.GetHealingFX();
			if (null != healPrefab)
			{			
				bool spawnParticle = true;
				for(int i=0; i<targetToHeal.CachedTransform.childCount;++i)
				{
					Transform child = targetToHeal.CachedTransform.GetChild(i);
					
					// Matching by name containment lets one existing effect child, active or not,
					// prevent a second spawn.
					if(child.name.Contains(healPrefab.name))
					{
						//heal FX exists for target. Check if it has been disabled. If so reeneable it
						if(!child.gameObject.activeInHierarchy)
						{
							child.gameObject.SetActive(true);
						}
						
						spawnParticle=false;
						break;
					}
				}
				
				if(spawnParticle)
				{
					//spawn
					Transform healParticle = PoolBoss.SpawnInPool(healPrefab.transform, targetToHeal.CachedTransform.position, new Quaternion());
					// Parenting the effect to the target is what lets the next heal find it among
					// the target's children.
					healParticle.parent = targetToHeal.CachedTransform;
					healParticle.gameObject.SetActive(true);
				}
				
			}

		}


	}


}
