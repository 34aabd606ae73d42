/*
 * Drives the enemy AI through fixed 0.25 s frames in a level scene built in code, and checks each
 * behaviour by what it visibly does: positions, castle health, states, animation clips, pooled
 * objects and the game manager's enemy list. Enemies are built inactive, their private fields
 * filled in, and only then woken, so their setup runs with those fields already set. xUnit builds
 * a new instance per test, so the constructor's Engine.Clear starts every test from an empty
 * scene.
 */
using System;
using UnityEngine;
using Xunit;

public class AITests
{
    private readonly Castle m_castle;
    private readonly AIStatesContainer m_states;

    // The level scene: states container, castle at x = 0 (health 100), game manager, projectiles.
    public AITests()
    {
        Engine.Clear();
        m_states = new GameObject("AI").AddComponent<AIStatesContainer>();
        m_castle = new GameObject("Castle").AddComponent<Castle>();
        Engine.SetField(new GameObject("GameManager").AddComponent<GameManager>(), "m_castle", m_castle);
        new GameObject("Projectiles").AddComponent<ProjectilesManager>();
    }

    // An enemy held inactive, as a prefab or a scene object not yet loaded: health 100, attack rate 1,
    // attack distance 1, clips of 0.5 s.
    private static T Enemy<T>(float x, float speed = 0, float damage = 10) where T : AIEnemy
    {
        // The object takes the type's name, which is why clones are later named like
        // AIEnemy(Clone).
        GameObject go = new GameObject(typeof(T).Name);
        // Deactivated before any component is added, so the enemy only wakes through Wake, once
        // the fields below and any a test adds are set.
        go.SetActive(false);
        go.tag = "Enemy";
        go.transform.position = new Vector3(x, 0, 0);
        Animation animation = go.AddComponent<Animation>();
        foreach (string clip in new[] { "idle", "move", "attack", "die" })
        {
            // Every clip lasts 0.5 s, two frames of Run, which the dying test relies on when it
            // expects the die clip to have stopped two frames after it began.
            animation.AddClip(new AnimationClip { length = 0.5f }, clip);
        }
        T enemy = go.AddComponent<T>();
        Engine.SetField(enemy, "m_speed", speed);
        Engine.SetField(enemy, "m_damage", damage);
        return enemy;
    }

    private static T Wake<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    private static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        // Inactive, so it serves only as a template for cloning or the pool.
        go.SetActive(false);
        return go;
    }

    private static Transform Child(Component parent, string name, Vector3 local)
    {
        Transform child = new GameObject(name).transform;
        // Parent first, then the local offset, so the child sits at the parent's position plus
        // local: Origin at (0, 1, 0) under an enemy at x = 0.5 ends at (0.5, 1, 0), where the
        // ranged test expects the projectile.
        child.parent = parent.transform;
        child.localPosition = local;
        return child;
    }

    // Frames of 0.25 s.
    private static void Run(float seconds)
    {
        // 0.25 is exact in binary, so the frame count is seconds / 0.25 rounded up: Run(1) is 4
        // frames, Run(1.25f) is 5, and Run(0.1f) would still run one.
        for (float t = 0; t < seconds; t += 0.25f)
        {
            Engine.Frame(0.25f);
        }
    }

    [Fact]
    public void MovingEnemyPlaysMoveClipAndWalksTowardNegativeX()
    {
        AIEnemy enemy = Wake(Enemy<AIEnemy>(10, speed: 2));
        // Speed 2 over four frames of 0.25 s takes it from x = 10 to 8.
        Run(1);
        Assert.Equal(8, enemy.transform.position.x, 3);
        Assert.True(enemy.AnimationController.IsMoving());
    }

    [Fact]
    public void MeleeEnemyAttacksCastleOncePerPeriodOnReachingIt()
    {
        AIEnemy enemy = Wake(Enemy<AIEnemy>(2, speed: 1, damage: 30));
        Run(1.25f);   // reaches x = 1, then switches
        Assert.IsType<AIStateAttackMelee>(enemy.CurrentState);
        // The two frames after the switch bring no hit; the third lands 30 damage.
        Run(0.5f);
        Assert.Equal(100, m_castle.Health);
        Run(0.25f);
        Assert.Equal(70, m_castle.Health);
        Assert.True(enemy.AnimationController.GetAnimation().IsPlaying("attack"));
        Assert.Equal(1, enemy.transform.position.x, 3);
        Run(3);
        Assert.Equal(0, m_castle.Health);   // 100 - 4 x 30, not below 0
    }

    [Fact]
    public void RangedEnemyFiresPooledProjectileThatHitsCastle()
    {
        // x = 0.5 is already within attack distance 1 of the castle, and speed is left at 0, so it
        // attacks from where it stands.
        AIEnemyRange enemy = Enemy<AIEnemyRange>(0.5f, damage: 15);
        GameObject arrow = Prefab("Arrow");
        arrow.AddComponent<Projectile>();
        Engine.SetField(enemy, "m_projectileOrigin", Child(enemy, "Origin", new Vector3(0, 1, 0)));
        Engine.SetField(enemy, "m_projectilePrefab", arrow);
        Wake(enemy);
        Run(1);
        Projectile projectile = Assert.Single(UnityEngine.Object.FindObjectsOfType<Projectile>());
        Assert.Equal(new Vector3(0.5f, 1, 0), projectile.transform.position);
        Assert.Equal(Vector3.left, projectile.transform.forward);
        Assert.Equal(15, projectile.Damage);
        Assert.Equal("Enemy", projectile.OwnerTag);
        // One more frame brings the projectile to the castle: 100 - 15 = 85, after which the
        // projectile is deactivated.
        Run(0.25f);
        Assert.Equal(85, m_castle.Health);
        Assert.False(projectile.gameObject.activeSelf);
        // Spawning the arrow again hands back the same transform, so the spent projectile went
        // back to the pool.
        Assert.Same(projectile.transform, PoolBoss.SpawnInPool(arrow.transform, Vector3.zero, Quaternion.identity));
    }

    [Fact]
    public void HealerHealsMostWoundedAllyUpToMaxReusingFxThenIdles()
    {
        AIEnemyHealer healer = Enemy<AIEnemyHealer>(0);
        Engine.SetField(healer, "m_healingFX", Prefab("HealFX"));
        AIEnemy a = Wake(Enemy<AIEnemy>(10));
        AIEnemy b = Wake(Enemy<AIEnemy>(10));
        AIEnemy c = Wake(Enemy<AIEnemy>(10));
        a.ApplyDamage(15, false);
        b.ApplyDamage(3, false);
        // The healer wakes after the allies are hurt, so a is at 85 and b at 97 when it first
        // looks.
        Wake(healer);
        Run(1);
        // a, the most wounded, goes from 85 to 95 in the first second.
        Assert.Equal(95, a.CurrentHealth);
        Transform fx = a.transform.GetChild(0);
        Assert.Equal("HealFX(Clone)", fx.name);
        fx.gameObject.SetActive(false);   // the effect has played out
        Run(1);
        // The second heal is capped: 95 becomes 100, not 105.
        Assert.Equal(100, a.CurrentHealth);
        // Still one child: the deactivated effect was switched back on rather than a second one
        // cloned.
        Assert.Equal(1, a.transform.childCount);
        Assert.True(fx.gameObject.activeSelf);
        Run(1);
        Assert.Equal(100, b.CurrentHealth);   // none wounded is left
        Assert.IsType<AIStateIdle>(healer.CurrentState);
        Assert.Equal(AIEnemy.ATTACK_STATE.IDLE, healer.AttackState);

        // b at 100 - 50 = 50 is wounded again, and one frame is enough to switch back to healing.
        b.ApplyDamage(50, false);
        Run(0.25f);
        Assert.IsType<AIStateHeal>(healer.CurrentState);
        Assert.Equal(AIEnemy.ATTACK_STATE.ATTACKING, healer.AttackState);
        // b drops to -50, and with no living wounded ally the healer idles within a frame.
        b.ApplyDamage(100, false);
        Run(0.25f);
        Assert.IsType<AIStateIdle>(healer.CurrentState);
        Assert.Equal(AIEnemy.ATTACK_STATE.IDLE, healer.AttackState);

        // An ally killed between frames is not healed, though its own update has not yet marked it dead.
        a.ApplyDamage(10, false);
        Run(0.25f);
        c.ApplyDamage(134, false);
        Run(0.25f);
        // c at -34 has the lowest health yet stays there, while a goes from 90 back to 100.
        Assert.Equal(100, a.CurrentHealth);
        Assert.Equal(-34, c.CurrentHealth);
    }

    [Fact]
    public void SummonerSpawnsTrackedUnitAtSpawnPositionWithEffect()
    {
        AIEnemySummoner summoner = Enemy<AIEnemySummoner>(0);
        Engine.SetField(summoner, "m_spawnPosition", Child(summoner, "Spawn", new Vector3(-1, 0, 0)));
        // The unit template is left inactive, as a prefab; the assertions expect an active clone
        // of it.
        Engine.SetField(summoner, "m_summonUnit", Enemy<AIEnemy>(0).gameObject);
        Engine.SetField(summoner, "m_spawnEffect", Prefab("SpawnFX"));
        Wake(summoner);
        Run(1);
        // The clone is expected at index 1 of the game manager's enemy list.
        AIEnemy unit = GameManager.GetInstance().Enemies[1];
        Assert.Equal("AIEnemy(Clone)", unit.name);
        Assert.True(unit.gameObject.activeSelf);
        // Summoner at x = 0 and spawn point at local (-1, 0, 0) put both the clone and the effect
        // at (-1, 0, 0).
        Assert.Equal(new Vector3(-1, 0, 0), unit.transform.position);
        Assert.Equal(Vector3.left, unit.transform.forward);
        // FindObjectsOfType only returns objects active in the hierarchy, so the effect is found
        // only while it is still active.
        Transform effect = Array.Find(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "SpawnFX(Clone)");
        Assert.Equal(new Vector3(-1, 0, 0), effect.position);
    }

    [Fact]
    public void IdleEnemyPlaysIdleClipAndStays()
    {
        AIEnemy enemy = Wake(Enemy<AIEnemy>(5, speed: 1));
        enemy.SetState(m_states.StateIdle);
        // Forced into idle, it stays at x = 5 despite its speed of 1.
        Run(1);
        Assert.Equal(5, enemy.transform.position.x, 3);
        Assert.True(enemy.AnimationController.IsIdle());
    }

    [Fact]
    public void StunnedEnemyStaysWithoutAttackingAndDiesOnItsNextUpdate()
    {
        AIEnemy enemy = Wake(Enemy<AIEnemy>(0.5f, speed: 1));
        enemy.SetState(m_states.StateStuned);
        // x = 0.5 is within attack distance, so only the stun keeps the castle at 100 through 2 s.
        Run(2);
        Assert.Equal(0.5f, enemy.transform.position.x, 3);
        Assert.Equal(100, m_castle.Health);
        enemy.ApplyDamage(100, false);
        // Lethal damage leaves the state as it is; the switch to dying waits for the enemy's next
        // update.
        Assert.IsType<AIStateStuned>(enemy.CurrentState);
        Run(0.25f);
        Assert.IsType<AIStateDie>(enemy.CurrentState);
    }

    [Fact]
    public void DyingEnemyPlaysDieClipSinksLeavesAndRespawnsFresh()
    {
        GameObject prefab = Enemy<AIEnemy>(0).gameObject;
        Run(0.25f);
        Transform clone = PoolBoss.SpawnInPool(prefab.transform, new Vector3(5, 0, 0), Quaternion.identity);
        AIEnemy enemy = clone.GetComponent<AIEnemy>();
        // Registered by hand as a summoned enemy, so it enters the list the test later expects it
        // to leave.
        GameManager.GetInstance().OnEnemySummoned(clone.gameObject);
        Run(0.25f);
        enemy.ApplyDamage(100, false);
        Run(0.25f);
        Assert.True(enemy.AnimationController.IsDying());
        // The 0.5 s die clip has run out two frames after it began.
        Run(0.5f);
        Assert.False(enemy.AnimationController.IsDying());   // played once
        Assert.Equal(-0.225f, clone.position.y, 3);
        Run(1.5f);
        // By 1.5 s later it has sunk to -1.2 or below, is inactive and is gone from the enemy
        // list.
        Assert.True(clone.position.y <= -1.2f);
        Assert.False(clone.gameObject.activeSelf);
        Assert.DoesNotContain(enemy, GameManager.GetInstance().Enemies);

        // The pool hands back the same clone, reset: full health, alive and moving again.
        Assert.Same(clone, PoolBoss.SpawnInPool(prefab.transform, new Vector3(5, 0, 0), Quaternion.identity));
        Assert.Equal(100, enemy.CurrentHealth);
        Assert.False(enemy.IsDead);
        Assert.IsType<AIStateMove>(enemy.CurrentState);
    }

    [Fact]
    public void EachEnemyKeepsItsOwnAttackTimer()
    {
        Wake(Enemy<AIEnemy>(0, damage: 1));
        // From 1.5 at speed 1 it needs 0.5 s to reach x = 1, while the first enemy at x = 0 is in
        // range at once.
        Wake(Enemy<AIEnemy>(1.5f, speed: 1));   // reaches the castle a frame later
        Run(1.25f);
        // After 1.25 s only the first enemy has hit, for 1; a frame later the second lands its 10,
        // giving 89, so its timer did not follow the first one's.
        Assert.Equal(99, m_castle.Health);
        Run(0.25f);
        Assert.Equal(89, m_castle.Health);
    }

    [Fact]
    public void HealerTargetsLowestLivingAllyAndWaitsAtCastleWithoutOne()
    {
        // From 1.25 at speed 1 it reaches x = 1 in one frame.
        AIEnemyHealer healer = Wake(Enemy<AIEnemyHealer>(1.25f, speed: 1));
        AIEnemy full = Wake(Enemy<AIEnemy>(10));
        AIEnemy wounded = Wake(Enemy<AIEnemy>(10));
        AIEnemy dying = Wake(Enemy<AIEnemy>(10));
        healer.ApplyDamage(50, false);   // itself is no target
        Run(1);
        Assert.IsType<AIStateIdle>(healer.CurrentState);   // waits rather than walk past the castle
        Assert.Equal(1, healer.transform.position.x, 3);
        wounded.ApplyDamage(20, false);
        // dying goes to 0, below wounded's 80, yet wounded is the expected target.
        dying.ApplyDamage(100, false);
        Run(0.5f);
        Assert.IsType<AIStateHeal>(healer.CurrentState);
        Assert.Same(wounded, healer.TargetToHeal);
        full.ApplyDamage(30, false);
        // No frame runs between the damage and the check, so TargetToHeal follows current health
        // at once: full at 70 is now the lowest.
        Assert.Same(full, healer.TargetToHeal);
    }
}
