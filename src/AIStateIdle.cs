/*
 * Idle state: it starts the idle animation only when the animation is not already playing, and it
 * leaves the enemy where it stands.
 */
using UnityEngine;

public class AIStateIdle : AIState {

    public AIStateIdle()
    {
        m_state = State.Idle;
    }

	override public void Update (AIEnemy enemy)
	{
		AIAnimationController animationController = enemy.AnimationController;

		if(!animationController.IsIdle())
		{
            animationController.PlayIdle();
		}
	}
}
