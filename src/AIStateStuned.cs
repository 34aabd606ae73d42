/*
 * Stunned state: it holds the enemy doing nothing and moves it to the die state once its health is
 * zero or less.
 */
using UnityEngine;

public class AIStateStuned : AIState 
{
	public AIStateStuned ()
	{
		m_state = State.Stuned;
	}

	
	override public void Update (AIEnemy enemy)
	{
		if(enemy.CurrentHealth <= 0)
		{
            enemy.SetState(AIStatesContainer.GetInstance().StateDie);
		}
	}

}
