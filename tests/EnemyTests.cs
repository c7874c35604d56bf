/*
 * Spawns enemies from their pools into the running foyer, moves players and enemies by hand, and
 * checks AI state, animator states, damage and room enabling at chosen times. It also builds AIs
 * on bare objects to test how setBehaviours orders behaviour keys and how sequences with resets,
 * gaps or no behaviours still let frames advance. The NavMesh2D test needs no scene; its expected
 * values match a walkable rectangle from -5.5 to 5.5 across and -3.5 to 3.5 up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Floaters and turrets run by AI in the running GameScene, the rules of AI's ordering, and the
/// 2D NavMesh queries.
/// </summary>
[Collection("Random")]
public class EnemyTests
{
    [Fact]
    public void FloaterWandersThenChasesATargetAndSelfDestructs()
    {
        Play.InFoyer(1, false);
        PlayerCharacter player = Play.Player(1);
        // The player is parked at y = -30, far off, so the floater has no target and keeps
        // wandering.
        player.transform.position = new Vector3(0, -30);
        AI floater = Play.Spawn<AI>("_floaterPool", new Vector3(4, -2.5f), true);
        Play.Run("wait 0.2");
        Vector2 wander = floater.wanderTarget.Value;
        Vector3 start = floater.transform.position;
        Play.Run("wait 1");
        Assert.NotEqual(start, floater.transform.position);
        // By 4.3 s in all, the asserted wander target is the first one negated.
        Play.Run("wait 3.1");
        Assert.Equal(-wander, floater.wanderTarget.Value);
        // A point up and to the right is faced without flipping, when wandering and when chasing.
        floater.wanderTarget = (Vector2)floater.transform.position + new Vector2(2, 2);
        floater.spriteRenderer.flipX = true;
        Play.Run("wait 0.2");
        Assert.False(floater.spriteRenderer.flipX);

        floater.spriteRenderer.flipX = true;
        floater.transform.position = new Vector3(-2, -2);
        // The player is placed about 1.84 units from the floater: sqrt(1.8² + 0.4²). That is close
        // enough for the floater to take the player as a target within 0.1 s and drop its wander
        // target.
        player.transform.position = new Vector3(-0.2f, -1.6f);
        string output = Play.Run("wait 0.1");
        Assert.Contains(player.gameObject, floater.targets);
        Assert.Null(floater.wanderTarget);
        Assert.False(floater.spriteRenderer.flipX);
        // Waits up to 2 s for the destruct animation, then checks that the floater is within 0.42
        // units of the player with its collider off. After 0.7 s the player has lost 5 (15 to 10)
        // and the floater is dead and inactive.
        Assert.True(Play.Until(() => floater.animator.GetCurrentAnimatorStateInfo(0).IsName("SlimeDestruct"), 2));
        Assert.True(Vector3.Distance(player.transform.position, floater.transform.position) < 0.42f);
        Assert.False(floater.GetComponent<CircleCollider2D>().enabled);
        Play.Run("wait 0.7");
        Assert.Equal(10, GameHost.HealthOf(player.health));
        Assert.False(floater.CharacterHealth.Alive);
        Assert.False(floater.gameObject.activeSelf);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void TurretFiresFansOfProjectilesThatHurtPlayersAndVanishOnWalls()
    {
        Play.InFoyer(1, false);
        // The player is set just below the turret at (0, 2). The turret shows "puke" at 2.4 s with
        // no projectiles yet, and "pukeloop" 0.3 s later once they exist.
        AI turret = Play.Spawn<AI>("_turretPool", new Vector3(0, 2), true);
        Play.Player(1).transform.position = new Vector3(0.2f, -1);
        Play.Run("wait 2.4");
        Assert.True(turret.animator.GetCurrentAnimatorStateInfo(0).IsName("puke"));
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
        Play.Run("wait 0.3");
        Assert.True(turret.animator.GetCurrentAnimatorStateInfo(0).IsName("pukeloop"));
        Projectile first = Object.FindObjectsOfType<Projectile>().First();
        Assert.True(Play.Until(() => turret.animator.GetCurrentAnimatorStateInfo(0).IsName("TreeIdle"), 2));
        // Once the turret is idle again, at least 20 projectiles exist, none above y = 2.2. The
        // first must be destroyed within 3 s, and the player must have lost health.
        Assert.True(Object.FindObjectsOfType<Projectile>().Length >= 20);
        Assert.All(Object.FindObjectsOfType<Projectile>(), p => Assert.True(p.transform.position.y < 2.2f));
        Assert.True(Play.Until(() => first == null, 3));
        Assert.True(GameHost.HealthOf(Play.Player(1).health) < 15);
    }

    [Fact]
    public void LeavingARoomSwitchesItsEnemiesOffAndReturningDropsTheDestroyed()
    {
        Play.InFoyer(1, false);
        Play.Player(1).health.IsInvinciable();
        Room foyer = Play.Current();
        ((FoyerRoom)foyer).UnlockBossDoor();
        // Walking up for 0.7 s, stopping and using the unlocked door leaves the player in the boss
        // room after 2.1 s.
        Play.Run("1 move 0 1", "wait 0.7", "1 move 0 0", "1 use", "wait 2.1");
        Room boss = Play.Current();
        AI[] enemies = Play.EnemiesIn(boss);
        // The template is spawned inactive and destroyed after GenerateTurretEnemy, so the one new
        // AI found later in the boss room is the generated turret.
        AI template = Play.Spawn<AI>("_turretPool", Vector3.zero, false);
        boss.GenerateTurretEnemy(template, boss);
        Object.Destroy(template.gameObject);
        Play.Through(DOOR_DIRECTION.SOUTH);
        Assert.Same(foyer, Play.Current());
        Assert.All(enemies, e => Assert.False(e.enabled));
        AI turret = Play.EnemiesIn(boss).Except(enemies).Single();
        // An enemy is destroyed while its room is inactive. On return the other enemies and the
        // turret are switched back on, and the destroyed one is gone from the private list, which
        // is read by reflection because it is non-public.
        Object.Destroy(enemies[0].gameObject);
        Play.Through(DOOR_DIRECTION.NORTH);
        Assert.Same(boss, Play.Current());
        Assert.All(enemies.Skip(1).Append(turret), e => Assert.True(e.enabled));
        var list = (System.Collections.Generic.List<AI>)typeof(Room).GetField("_enemiesInRoom", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(boss);
        Assert.Equal(enemies.Length - 1, list.Count);
        Play.Through(DOOR_DIRECTION.SOUTH);
        Assert.False(turret.enabled);
    }

    [Fact]
    public void DuplicateOrdersMoveToTheEndAndAResetGoesBackToTheFirst()
    {
        Play.InFoyer(1, false);
        GameObject o = new GameObject("Ordered");
        AI ai = o.AddComponent<AI>();
        Behaviour[] behaviours = { o.AddComponent<WanderTargetBehaviour>(), o.AddComponent<TargetBehaviour>(), o.AddComponent<SeekTillInRangeBehaviour>() };
        // Gives the third behaviour order 1, the same key the second holds. setBehaviours moves it
        // to the end at key 2 and rewrites its order to 2, leaving keys 0, 1, 2.
        behaviours[2].order = 1;
        ai.setBehaviours(true);
        Assert.Equal(new[] { 0, 1, 2 }, ai.Behaviours.Keys);
        Assert.Same(behaviours[1], ai.Behaviours[1]);
        Assert.Equal(2, behaviours[2].order);

        AI floater = Play.Spawn<AI>("_floaterPool", new Vector3(4, -2.5f), true);
        // After 2 s, the floater's behaviour at key 2 has resetSequence set, and its sequence has
        // still produced a wander target.
        string output = Play.Run("wait 2");
        Assert.True(floater.Behaviours[2].resetSequence);
        Assert.NotNull(floater.wanderTarget);
        Assert.DoesNotContain("Exception", output);

        // No behaviours, a reset at the first key that runs nothing, and orders not starting at 0.
        new GameObject("Empty").AddComponent<AI>();
        GameObject resetting = new GameObject("Resetting");
        // Both objects are placed at (100, 100), away from the foyer's players.
        resetting.transform.position = new Vector3(100, 100);
        resetting.AddComponent<AI>();
        resetting.AddComponent<SelfDestructBehaviour>().resetSequence = true;
        GameObject gapped = new GameObject("Gapped");
        gapped.transform.position = new Vector3(100, 100);
        AI gappedAI = gapped.AddComponent<AI>();
        gapped.AddComponent<WanderTargetBehaviour>().order = 1;
        // The frames run on another task with a 20 s limit. A sequence that never yields then
        // fails the test instead of hanging it.
        System.Threading.Tasks.Task<string> frames = System.Threading.Tasks.Task.Run(() => Play.Run("wait 0.5"));
        Assert.True(frames.Wait(System.TimeSpan.FromSeconds(20)), "a sequence never yielded");
        Assert.DoesNotContain("Exception", frames.Result);
        // The only behaviour of the gapped AI has order 1, and it still runs and sets a wander
        // target.
        Assert.NotNull(gappedAI.wanderTarget);
    }

    [Fact]
    public void NavMesh2DAnswersOverTheWalkableArea()
    {
        // The ray from the origin leaves the area at x = 5.5. It reports that point with distance
        // 5.5 and an inward normal (-1, 0), while (3, 2) lies inside, so that ray reports no hit.
        Assert.True(NavMesh2D.Raycast(Vector2.zero, new Vector2(10, 0), out NavMeshHit2D hit, NavMesh2D.AllAreas));
        Assert.Equal(new Vector2(5.5f, 0), hit.position);
        Assert.Equal(new Vector2(-1, 0), hit.normal);
        Assert.Equal(5.5f, hit.distance, 3);
        Assert.False(NavMesh2D.Raycast(Vector2.zero, new Vector2(3, 2), out hit, NavMesh2D.AllAreas));
        // The nearest walkable point to (1, 6) is (1, 3.5), at a distance of 2.5. That is within a
        // search distance of 3 but beyond 1, so the second call fails.
        Assert.True(NavMesh2D.SamplePosition(new Vector2(1, 6), out hit, 3, NavMesh2D.AllAreas));
        Assert.Equal(new Vector2(1, 3.5f), hit.position);
        Assert.False(NavMesh2D.SamplePosition(new Vector2(1, 6), out hit, 1, NavMesh2D.AllAreas));
    }
}
