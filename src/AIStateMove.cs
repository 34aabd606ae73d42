using UnityEngine;


/// <summary>
/// Move state: walks the enemy toward negative x at CurrentSpeed each frame.
/// </summary>
public class AIStateMove : AIState {

    public AIStateMove()
    {
        m_state = State.Moving;
    }

    override public void Update(AIEnemy enemy)
    {
        AIAnimationController animationController = enemy.AnimationController;

        if (!animationController.IsMoving())
        {
            // Stops the current clip before starting the walk, so no animation blends across.
            animationController.GetAnimation().Stop();
            animationController.PlayMove();
        }

        Vector3 newPosition = enemy.CachedTransform.position;
        // Example: speed 2 and deltaTime 0.016 move the enemy 0.032 units left.
        newPosition.x += Time.deltaTime * enemy.CurrentSpeed * Vector3.left.x;     // assuming the enemy in the terrain library has the rotation correct in the scene
        enemy.CachedTransform.position = newPosition;

    }
}
