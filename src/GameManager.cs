using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the level's castle and the enemies in play: those in the scene when it starts, plus each
/// summoned one, until it dies.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    [SerializeField] private Castle m_castle;

    private List<AIEnemy> m_enemies = new List<AIEnemy>();

    public List<AIEnemy> Enemies
    {
        get
        {
            return m_enemies;
        }
    }

    public static GameManager GetInstance()
    {
        return mInstance;
    }

    private void Start()
    {
        m_enemies.AddRange(FindObjectsOfType<AIEnemy>());
    }

    public Castle GetCastle()
    {
        return m_castle;
    }

    public void OnEnemySummoned(GameObject enemy)
    {
        m_enemies.Add(enemy.GetComponent<AIEnemy>());
    }

    public void OnEnemyDeath(AIEnemy enemy)
    {
        m_enemies.Remove(enemy);
    }
}
