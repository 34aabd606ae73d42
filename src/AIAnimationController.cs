/*
 * Plays and checks an enemy's idle, move, attack and die clips on the Animation it caches in
 * Awake. The Is checks report only a clip that is playing right now, so a clip that has finished
 * reads as false. There is no check for the attack clip.
 */
using UnityEngine;

/// <summary>
/// Plays the enemy's idle, move, attack and die clips on its Animation and tells which one is
/// playing.
/// </summary>
[RequireComponent(typeof(Animation))]
public class AIAnimationController : MonoBehaviour
{
    /// <summary>
    /// These names must match clips added to the Animation; they are the four names Program gives
    /// each enemy.
    /// </summary>
    [SerializeField] private string m_idleClip = "idle";
    [SerializeField] private string m_moveClip = "move";
    [SerializeField] private string m_attackClip = "attack";
    [SerializeField] private string m_dieClip = "die";

    private Animation m_animation;

    private void Awake()
    {
        m_animation = GetComponent<Animation>();
    }

    public Animation GetAnimation()
    {
        return m_animation;
    }

    public void PlayIdle()
    {
        m_animation.Play(m_idleClip);
    }

    public bool IsIdle()
    {
        return m_animation.IsPlaying(m_idleClip);
    }

    public void PlayMove()
    {
        m_animation.Play(m_moveClip);
    }

    public bool IsMoving()
    {
        return m_animation.IsPlaying(m_moveClip);
    }

    public void PlayAttack()
    {
        m_animation.Play(m_attackClip);
    }

    public void PlayDie()
    {
        m_animation.Play(m_dieClip);
    }

    public bool IsDying()
    {
        return m_animation.IsPlaying(m_dieClip);
    }
}
