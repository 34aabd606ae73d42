// The start: builds the level scene as Unity would load it (objects made inactive, components added,
// serialized fields set, then woken), runs the frame loop for ten seconds and prints what happens.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Seconds per frame; the loop's 200 frames make 200 × 0.05 = 10 seconds.
    /// </summary>
    private const float FrameTime = 0.05f;

    /// <summary>
    /// Scene objects in creation order, activated in that order later on; prefabs and child objects
    /// are left out.
    /// </summary>
    private static readonly List<GameObject> s_scene = new List<GameObject>();

    public static void Main()
    {
        Add<AIStatesContainer>("AIStatesContainer", 0);
        Castle castle = Add<Castle>("Castle", 0);
        // Set before the scene wakes: Castle.Awake copies m_maxHealth into its health, so setting
        // it after activation would leave health at the default 100.
        Set(castle, "m_maxHealth", 200f);
        GameManager gameManager = Add<GameManager>("GameManager", 0);
        Set(gameManager, "m_castle", castle);
        Add<ProjectilesManager>("ProjectilesManager", 0);

        // Prefabs are not in s_scene, so they stay inactive and are never woken themselves.
        GameObject arrow = Prefab("Arrow");
        arrow.AddComponent<Projectile>();
        GameObject skeleton = Prefab("Skeleton");
        // Set up as a full enemy but kept inactive, so GameManager.Start does not list it; only
        // its summoned copies join Enemies.
        Enemy<AIEnemy>(skeleton, 60, 5, 2, 1, 1);

        // Arguments after the object: max health, damage, speed, attack rate and attack distance.
        // With the castle at x=0, the Orc starts attacking once its x is at most 0 + 1 = 1, and
        // the Archer once its x is at most 5.
        AIEnemy orc = Enemy<AIEnemy>(SceneObject("Orc", 4), 60, 10, 2, 1, 1);
        AIEnemyRange archer = Enemy<AIEnemyRange>(SceneObject("Archer", 8), 40, 15, 1.5f, 1.5f, 5);
        Set(archer, "m_projectileOrigin", Child(archer, "ProjectileOrigin", new Vector3(-0.5f, 1, 0)));
        Set(archer, "m_projectilePrefab", arrow);
        AIEnemyHealer shaman = Enemy<AIEnemyHealer>(SceneObject("Shaman", 9), 40, 10, 1.5f, 2, 6);
        Set(shaman, "m_healingFX", Prefab("HealFX"));
        AIEnemySummoner necromancer = Enemy<AIEnemySummoner>(SceneObject("Necromancer", 10), 50, 0, 1, 3, 7);
        Set(necromancer, "m_spawnPosition", Child(necromancer, "SpawnPosition", new Vector3(-1, 0, 0)));
        Set(necromancer, "m_summonUnit", skeleton);
        Set(necromancer, "m_spawnEffect", Prefab("SpawnFX"));

        // The scene wakes in order, so the states container exists when the enemies enable.
        foreach (GameObject go in s_scene)
        {
            go.SetActive(true);
        }

        // Start methods run in the first frame, so GameManager.Enemies is filled only after this
        // call; the health snapshot below depends on that.
        Engine.Frame(FrameTime);
        Report(castle, gameManager);
        // Last seen health per enemy. A missing key marks a newly summoned enemy, and a rise in
        // health marks a heal.
        Dictionary<AIEnemy, float> health = new Dictionary<AIEnemy, float>();
        foreach (AIEnemy enemy in gameManager.Enemies)
        {
            health[enemy] = enemy.CurrentHealth;
        }
        List<Projectile> flying = new List<Projectile>();
        float castleHealth = castle.Health;
        for (int frame = 2; frame <= 200; frame++)
        {
            Engine.Frame(FrameTime);
            string at = At();
            if (frame == 20)
            {
                // Takes the Orc from 60 to 25, which gives the Shaman a wounded target.
                orc.ApplyDamage(35, false);
                Console.WriteLine(at + "a spell hits Orc for 35");
            }
            if (frame == 150)
            {
                // 40 is the Archer's whole maximum, so its health reaches 0 or less. ApplyDamage
                // then switches it to the die state unless it is stunned.
                archer.ApplyDamage(40, false);
                Console.WriteLine(at + "a spell kills Archer");
            }
            // flying holds the projectiles active in the previous frame; one that is inactive now
            // was despawned after hitting the castle.
            foreach (Projectile projectile in flying)
            {
                if (!projectile.gameObject.activeSelf)
                {
                    Console.WriteLine(at + "an arrow of " + projectile.Damage + " lands on the castle");
                }
            }
            // Rebuilt after the check; Unity's FindObjectsOfType returns only active objects, so
            // this is the set to compare against next frame.
            flying = new List<Projectile>(UnityEngine.Object.FindObjectsOfType<Projectile>());
            if (castle.Health != castleHealth)
            {
                Console.WriteLine(at + "castle health " + castleHealth + " -> " + castle.Health);
                castleHealth = castle.Health;
            }
            // The keys are copied because entries are removed inside the loop, and changing a
            // Dictionary while enumerating it throws.
            foreach (AIEnemy enemy in new List<AIEnemy>(health.Keys))
            {
                if (!gameManager.Enemies.Contains(enemy))
                {
                    Console.WriteLine(at + enemy.name + " has sunk and goes back to the pool");
                    health.Remove(enemy);
                }
            }
            foreach (AIEnemy enemy in gameManager.Enemies)
            {
                if (!health.TryGetValue(enemy, out float before))
                {
                    Console.WriteLine(at + "Necromancer summons " + enemy.name + " at " + enemy.CachedTransform.position);
                }
                else if (enemy.CurrentHealth > before)
                {
                    Console.WriteLine(at + "Shaman heals " + enemy.name + ": " + before + " -> " + enemy.CurrentHealth);
                }
                health[enemy] = enemy.CurrentHealth;
            }
            // Every 40 frames, which is every 2 seconds.
            if (frame % 40 == 0)
            {
                Report(castle, gameManager);
            }
        }
    }

    private static string At()
    {
        return "t=" + Time.time.ToString("0.00") + "s ";
    }

    private static void Report(Castle castle, GameManager gameManager)
    {
        Console.WriteLine(At() + "castle " + castle.Health + "; enemies:");
        foreach (AIEnemy enemy in gameManager.Enemies)
        {
            Console.WriteLine("    " + enemy.name + " " + enemy.CurrentState.GetType().Name + " health " + enemy.CurrentHealth
                + "/" + enemy.MaxHealth + " at x=" + enemy.CachedTransform.position.x.ToString("0.00"));
        }
    }

    // A scene object, held inactive until the whole scene is built.
    private static GameObject SceneObject(string name, float x)
    {
        GameObject go = new GameObject(name);
        // The object is inactive before components are added, so their Awake waits for activation
        // and Set can fill serialized fields first.
        go.SetActive(false);
        go.transform.position = new Vector3(x, 0, 0);
        s_scene.Add(go);
        return go;
    }

    private static T Add<T>(string name, float x) where T : Component
    {
        return SceneObject(name, x).AddComponent<T>();
    }

    // A prefab: an inactive object that only clones are made from.
    private static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    private static T Enemy<T>(GameObject go, float maxHealth, float damage, float speed, float attackRate, float attackDistance) where T : AIEnemy
    {
        go.tag = "Enemy";
        // The four clips get a length of 0.5 seconds each, under the names AIAnimationController
        // plays by default.
        Animation animation = go.AddComponent<Animation>();
        foreach (string clip in new[] { "idle", "move", "attack", "die" })
        {
            animation.AddClip(new AnimationClip { length = 0.5f }, clip);
        }
        T enemy = go.AddComponent<T>();
        Set(enemy, "m_maxHealth", maxHealth);
        Set(enemy, "m_damage", damage);
        Set(enemy, "m_speed", speed);
        Set(enemy, "m_attackRate", attackRate);
        Set(enemy, "m_attackDistance", attackDistance);
        return enemy;
    }

    private static Transform Child(Component parent, string name, Vector3 localPosition)
    {
        Transform child = new GameObject(name).transform;
        child.parent = parent.transform;
        child.localPosition = localPosition;
        return child;
    }

    /// <summary>
    /// Writes a field by name, private serialized ones included, as the inspector would.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        Engine.SetField(target, field, value);
    }
}
