/// <summary>
/// One step of an enemy's behaviour; the shared instances live in AIStatesContainer and each enemy
/// runs its current one from its own Update.
/// </summary>
public abstract class AIState
{
    public enum State
    {
        Idle,
        Moving,
        Attacking,
        Healing,
        Summoning,
        Stuned,
        Dying
    }

    protected State m_state;

    public abstract void Update(AIEnemy enemy);
}
