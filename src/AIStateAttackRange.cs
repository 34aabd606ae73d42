/*
 * Ranged attack state: its attack result fires a projectile from the enemy's projectile origin
 * toward world negative x, and hands the enemy's damage and tag to that projectile.
 */
using UnityEngine;

public class AIStateAttackRange : AIStateAttack {
	public AIStateAttackRange ()
	{
		m_state = State.Attacking;
	}

	override public void Update (AIEnemy enemy)
	{
		base.Update (enemy);
		
	}

	override public void ApplyAttackResult(AIEnemy enemy)
	{
		AIEnemyRange enemyRange = (AIEnemyRange)enemy;
		
		Vector3 position = enemyRange.ProjectileOrigin.position;
        Transform projectileTransform = ProjectilesManager.Instance.CreateProjectile(enemyRange.ProjectilePrefab);
        projectileTransform.position = position;
		// Looking at a point one unit to the left of the spawn point turns the projectile to face
		// negative x.
		projectileTransform.LookAt (position+Vector3.left);
		
		Projectile projectile = projectileTransform.GetComponent<Projectile> ();
		
		// Damage, owner tag and activation are applied only when the created object has a
		// Projectile component.
		if(projectile!=null)
		{
			projectile.Damage = enemy.Damage;
			projectile.OwnerTag = enemy.tag;
			projectile.ActivateProjectile();
		}
		
	}
}
