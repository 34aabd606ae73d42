/*
 * Death state that runs over several frames. The first update plays the die animation and marks
 * the enemy dead. After that animation ends, later updates sink the body, then run the enemy's
 * death handler and return it to the pool.
 */
using UnityEngine;

public class AIStateDie : AIState {

    private const float SINK_POSITION = -1.2f;
    private const float SINKING_SPEED = 0.9f;

    public AIStateDie()
    {
        m_state = State.Dying;
    }

    override public void Update(AIEnemy enemy)
    {
        AIAnimationController animationController = enemy.AnimationController;

        if (!enemy.IsDead)
        {
            animationController.PlayDie();

            enemy.IsDead = true;

        }
        else if (!animationController.IsDying())
        {

            Vector3 newPosition = enemy.CachedTransform.position;
            // Sinking continues while y is above -1.2: at 0.9 units per second, an enemy starting
            // at y = 0 needs about 1.33 s before it is despawned.
            if (newPosition.y > SINK_POSITION)
            {
                newPosition.y -= Time.deltaTime * SINKING_SPEED;    //sink
                enemy.CachedTransform.position = newPosition;
            }
            else
            {
                enemy.OnDeath();
                PoolBoss.Despawn(enemy.CachedTransform);
            }
        }
    }
}
