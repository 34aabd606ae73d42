/*
 * Summoner attack state. Its attack result takes the summoner's unit from the pool at the
 * summoner's spawn point and turns it toward negative x. It then registers the unit with the game
 * manager and plays the summoner's spawn effect.
 */
using UnityEngine;

public class AIStateSummon : AIStateAttack {
	public AIStateSummon ()
	{
		m_state = State.Summoning;
	}
	
	override public void Update (AIEnemy enemy)
	{
		base.Update (enemy);


	}

	
	override public void ApplyAttackResult(AIEnemy enemy)
	{
		AIEnemySummoner summon = enemy as AIEnemySummoner;
		 
		Vector3 position = summon.SpawnPosition.position;          
	               
		Transform enemyTransform = PoolBoss.SpawnInPool (
			summon.SummonUnit.transform, position, new Quaternion ());
		enemyTransform.LookAt (enemyTransform.position+Vector3.left);
		
		
		GameManager.GetInstance().OnEnemySummoned(enemyTransform.gameObject);
		
		summon.PlaySpawnEffect();
		
	}
}
