// The suicide zombie, the mutant boss and the golem summoner through their own scripts, on the
// game's prefabs, with the animation events sent by name as their clips would.
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class BossTests : Scene
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from a freshly built arena.
    /// World.Bosses() runs before Host.Build(World.BossArena), so the build starts from the state
    /// that call sets up.
    /// </summary>
    public BossTests()
    {
        World.Bosses();
        Host.Build(World.BossArena);
    }

    /// <summary>
    /// The mutant and the summoner use the default parameter "AnimationState". The zombie's
    /// animator is read with "AnimationStates", so zombie tests pass that name.
    /// </summary>
    static int State(GameObject go, string parameter = "AnimationState") => go.GetComponent<Animator>().GetInteger(parameter);

    /// <summary>
    /// Counts the entries in the AudioSource's played record that carry the given clip. Tests use
    /// it to check that a sound went off exactly once, or not at all.
    /// </summary>
    static int Played(GameObject go, AudioClip clip) => go.GetComponent<AudioSource>().played.Count(p => p.clip == clip);

    /// <summary>
    /// Static, so it is shared by every test in the class, and each Until call appends to it. Only
    /// the dying-run loop in the mutant test clears it before reading.
    /// </summary>
    static readonly List<int> seen = new List<int>();

    /// <summary>Frames until done or the time is up, noting the states the object passes through.</summary>
    static bool Until(GameObject go, Func<bool> done, float seconds)
    {
        // Steps in 1/60 s frames and checks done before each frame. The final done() is returned,
        // so a condition first met on the last frame still counts. With a done that is always
        // false, this is a plain wait of about the given seconds.
        for (float t = 0; t < seconds && !done(); t += 1 / 60f)
        {
            Host.Frame();
            seen.Add(State(go));
        }
        return done();
    }

    /// <summary>A clip's events in order, 0.05 s apart (a physics step at least).</summary>
    static void Clip(GameObject go, params string[] events)
    {
        foreach (string name in events)
        {
            // SendMessage calls the named method on every component of the object, the way an
            // animation event on the clip would.
            go.SendMessage(name);
            // Waits a few 1/60 s frames between events, so each event's effect reaches at least
            // one physics step before the next is sent.
            Until(go, () => false, 0.05f);
        }
    }

    /// <summary>The six steps of an attack clip; the frame after the last one shows its stomp.</summary>
    static void SixSteps(GameObject boss)
    {
        // The first five StepCount events are spaced like any clip. The sixth is followed by a
        // single frame, which is the frame the stomp is expected to show.
        Clip(boss, Enumerable.Repeat("StepCount", 5).ToArray());
        boss.SendMessage("StepCount");
        Host.Frame();
    }

    /// <summary>As master of a room, the arena's spawner puts the monster down with its instantiation data.</summary>
    static GameObject Spawn(MonsterSpawner.Monsters type, Vector3 at)
    {
        // The client connects and then creates a room, with a frame after each step. The spawner
        // added below therefore already finds itself master of a room.
        PhotonNetwork.ConnectUsingSettings();
        Host.Frame();
        PhotonNetwork.CreateRoom("Room0");
        Host.Frame();
        // The arena node sets the spawn position. The expected boss parent "Arena" in the mutant
        // test comes from this node.
        GameObject arena = World.Node("Arena");
        arena.transform.position = at;
        arena.AddComponent<PhotonView>();
        MonsterSpawner spawner = arena.AddComponent<MonsterSpawner>();
        spawner.monsterType = type;
        // aggroRadius 10 is the distance the theory rows below count from.
        spawner.enemyHealth = 30;
        spawner.enemyDamage = 30;
        spawner.aggroRadius = 10;
        // One frame lets the spawner run and put the monster down; HeyMonster holds the instance
        // it made.
        Host.Frame();
        return spawner.HeyMonster;
    }

    /// <summary>
    /// Instantiated straight from Resources, with no spawner and no room, so the prefab's own
    /// defaults apply.
    /// </summary>
    static GameObject Zombie(Vector3 at) => (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Enemy_Prefabs/ZombieEnemy"), at, Quaternion.identity);

    [Fact]
    public void ZombieChasesBlastsAwayExplodesOnceDiesAndIsRemoved()
    {
        GameObject player = Player();
        PlayerStats stats = player.GetComponent<PlayerStats>();
        GameObject zombie = Spawn(MonsterSpawner.Monsters.ZombieEnemy, new Vector3(0, 0, 6));
        SuicideZombie ai = zombie.GetComponent<SuicideZombie>();
        // Six units away the zombie starts out walking (1). Within 3 s it must reach attack (2),
        // with its explosion collider on and the player pushed toward -z.
        Assert.Equal(1, State(zombie, "AnimationStates"));
        Assert.True(Host.RunUntil(() => State(zombie, "AnimationStates") == 2, 3));
        Assert.True(ai.explosionCollider.enabled);
        Assert.True(player.GetComponent<Rigidbody>().velocity.z < 0);

        // The four events are sent three times. The assertions below expect the repeats to add
        // only two charge effects, one scream and one explosion.
        for (int loop = 0; loop < 3; loop++)
        {
            Clip(zombie, "zombieScreamSound", "ChargingParticleInstantiation", "SetKinematicOn", "ZombieExplosion");
        }
        Assert.Equal(2, zombie.GetComponentsInChildren<Transform>().Count(t => t.name == "ZombieCharge(Clone)"));
        Assert.True(ai.zombieBody.isKinematic && ai.zombieBody.mass == 9000 && !zombie.GetComponent<NavMeshAgent>().updateRotation);
        // 79 is 21 lost from 100, the same loss as the ZombieAttack row of the hitbox theory in
        // CombatTests.
        Assert.Equal(79, stats.currentHP);
        Assert.Equal(new Vector3(3, 3, 3), GameObject.FindGameObjectWithTag("ZombieAttack").GetComponent<BoxCollider>().size);
        // After exploding, the zombie is expected at zero health, in state 4, with both its agent
        // and its collider off.
        Assert.Equal(0, zombie.GetComponent<EnemyHealth>().enemyHealth);
        Assert.Equal(4, State(zombie, "AnimationStates"));
        Assert.False(zombie.GetComponent<NavMeshAgent>().enabled || zombie.GetComponent<BoxCollider>().enabled);

        // The death-sound event comes after the explosion, and the assertions expect it to play
        // nothing.
        Clip(zombie, "zombieDeathSound", "StartDissolving");
        Assert.Equal(1, Played(zombie, ai.screamSound));
        Assert.Equal(1, Played(zombie, ai.explosionSound));
        Assert.Equal(0, Played(zombie, ai.deathSound));
        // The explosion hitbox must be gone after the first run, and the zombie removed only after
        // the longer second run.
        Host.Run(3, 0.1f);
        Assert.Null(GameObject.FindGameObjectWithTag("ZombieAttack"));
        Host.Run(26, 0.1f);
        // Unity's overloaded == treats a destroyed object as null, so the check is written this
        // way rather than with Assert.Null.
        Assert.True(zombie == null);
    }

    [Theory]
    [InlineData(12f, 0f, 0)] // beyond aggroRadius 10: Idle
    [InlineData(1.2f, 0f, 1)] // Walking
    [InlineData(0.8f, 0f, 2)] // within stoppingDistance 1: Attack
    [InlineData(0.8f, 5f, 1)] // PvP targets (at 8 and 5) come before the Player: walks to the nearer
    public void ZombieStateFollowsTheDistanceToItsTarget(float playerZ, float pvpZ, int state)
    {
        // The player sits on the z axis, with the zombie at the origin.
        Player(new Vector3(0, 0, playerZ));
        if (pvpZ > 0)
        {
            // Two nodes tagged PvP1 and PvP3, at 8 and at pvpZ, give the zombie targets that are
            // ranked ahead of the player.
            World.Node("Team1", null, "PvP1").transform.position = new Vector3(0, 0, 8);
            World.Node("Team3", null, "PvP3").transform.position = new Vector3(0, 0, pvpZ);
        }
        GameObject zombie = Zombie(Vector3.zero);
        // One frame is enough for the zombie to choose its state from the distance.
        Host.Frame();
        Assert.Equal(state, State(zombie, "AnimationStates"));
    }

    // A woken zombie or boss walks to an arena fighter, and on once the fighter is gone
    [Theory]
    [InlineData(MonsterSpawner.Monsters.ZombieEnemy, "AnimationStates")]
    [InlineData(MonsterSpawner.Monsters.MUTANT, "AnimationState")]
    public void ZombieAndBossWalkToAnArenaFighterAndOnOnceItIsGone(MonsterSpawner.Monsters type, string parameter)
    {
        GameObject fighter = Player(new Vector3(0, 0, 5));
        fighter.tag = "PvP1";
        GameObject monster = Spawn(type, Vector3.zero);
        // A point of damage is dealt before the frames run, so both monster types are awake when
        // the state is read.
        monster.GetComponent<EnemyHealth>().Damage(1);
        Host.Frames(2);
        Assert.Equal(1, State(monster, parameter));
        // The state is read again after the fighter is destroyed, and the test expects walking (1)
        // both times.
        UnityEngine.Object.Destroy(fighter);
        Host.Frames(2);
        Assert.Equal(1, State(monster, parameter));
    }

    [Fact]
    public void ZombieKilledByAHitDiesWithItsDeathCry()
    {
        // At 20 the player is beyond the distance at which the theory's row at 12 leaves the
        // zombie idle.
        Player(new Vector3(0, 0, 20));
        GameObject zombie = Zombie(Vector3.zero);
        SuicideZombie ai = zombie.GetComponent<SuicideZombie>();
        Host.Frame();
        // A hit of 10 is the one that kills it, as the test's name says. The death-cry event then
        // must leave state 4, one damaged sound and one death sound.
        zombie.GetComponent<EnemyHealth>().Damage(10);
        Clip(zombie, "zombieDeathSound");
        Assert.Equal(4, State(zombie, "AnimationStates"));
        Assert.Equal(1, Played(zombie, ai.damagedSound));
        Assert.Equal(1, Played(zombie, ai.deathSound));
    }

    [Fact]
    public void MutantWakesChargesJumpsStompsThenRunsItsDyingRunsAndIsRemoved()
    {
        GameObject player = Player();
        PlayerStats stats = player.GetComponent<PlayerStats>();
        // The player stands at the origin and the boss at z = 20. It must hang under the arena
        // node, idle (0), with its agent stopped.
        GameObject boss = Spawn(MonsterSpawner.Monsters.MUTANT, new Vector3(0, 0, 20));
        Assert.Equal("Arena", boss.transform.parent.name);
        Assert.Equal(0, State(boss));
        Assert.True(boss.GetComponent<NavMeshAgent>().isStopped);

        // At z = 11 the player is 9 from the boss, which is within AggroDistance 10 and inside the
        // charge range 8 to 14, so the scream (3) is expected.
        player.transform.position = new Vector3(0, 0, 11);
        Host.Frames(2);
        Assert.Equal(3, State(boss));
        Clip(boss, "MonsterGrowlSound", "RunningStart", "ChargeActivateAttack");
        Assert.Equal(5, State(boss));
        // The boss runs from 20 toward the player at 11; the destination at 2 lies another 9
        // beyond the player.
        Assert.Equal(new Vector3(0, 0, 2), boss.GetComponent<NavMeshAgent>().destination); // past the player
        Assert.True(Host.RunUntil(() => stats.currentHP < 100, 2));
        // 86 is 14 lost from 100 by the charge hit.
        Assert.Equal(86, stats.currentHP);
        Assert.True(player.GetComponent<Rigidbody>().velocity.z < 0);

        Assert.Equal(4, State(boss)); // the random seeded with 4 draws the jump first
        // One unit in front of the boss, the player stands where the ground events and the stomp
        // reach.
        player.transform.position = boss.transform.position + boss.transform.forward;
        Clip(boss, "OnTheGroundColliderActivate", "SmashGroundSound", "OnTheGroundColliderDeactivate");
        SixSteps(boss);
        Assert.Equal(7, State(boss));
        // 275 is the mutant's full health, so this hit brings it down. The ground slam that
        // follows must make a BossAttack box of size 2 and take 3.5 HP, from 86 to 82.5, before
        // the dying state 9.
        boss.GetComponent<EnemyHealth>().Damage(275);
        Clip(boss, "InstantiateGroundSlam");
        Assert.Equal(new Vector3(2, 2, 2), GameObject.FindGameObjectWithTag("BossAttack").GetComponent<BoxCollider>().size);
        Assert.Equal(82.5f, stats.currentHP);
        Assert.Equal(9, State(boss));

        Clip(boss, "DyingScreamSound");
        for (int run = 1; run <= 5; run++)
        {
            // Cleared, so each run's noted states are checked on their own.
            seen.Clear();
            // The player stands 4 behind the boss when the dying phase is updated. After
            // RunningStart the player moves 4 sideways, so the charge misses, and the boss then
            // has up to 4 s to reach the player's spot.
            player.transform.position = boss.transform.position + new Vector3(0, 0, -4);
            boss.SendMessage("UpdateDyingPhase");
            Clip(boss, "RunningStart");
            player.transform.position += new Vector3(4, 0, 0); // steps out of the run
            Clip(boss, "ChargeActivateAttack");
            Assert.True(Until(boss, () => boss.transform.position == player.transform.position, 4)); // then walks up to the player
            // The assertions expect state 10 first, state 11 in runs one to four, and state 12
            // only in the fifth.
            Assert.Equal(10, seen[0]);
            Assert.Equal(run == 5, seen.Contains(12)); // each run ends in the stomp, after five runs in the trip
            Assert.Equal(run < 5, seen.Contains(11));
        }
        // After the fifth run the boss must reach state 13 within 3 s. No run may have hurt the
        // player, whose HP stays 82.5.
        Assert.True(Until(boss, () => State(boss) == 13, 3));
        Assert.Equal(82.5f, stats.currentHP);
        Clip(boss, "DeactivateEverything", "StartDissolving");
        // The kill is counted once, under the quest key "Kill boss.".
        Assert.Equal(1, QuestManager.questManager.questItems["Kill boss."]);
        Assert.Null(GameObject.FindGameObjectWithTag("BossAttack"));
        // The first run must leave the boss present and fully dissolved (1); two more units of
        // running must remove it.
        Host.Run(182, 0.1f);
        Assert.True(boss != null && boss.GetComponentInChildren<BossDissolve>().dissolveValue == 1);
        Host.Run(2, 0.1f);
        Assert.True(boss == null);
    }

    [Theory]
    [InlineData(12f, false, 0)] // sleeps beyond AggroDistance 10
    [InlineData(9f, false, 3)] // wakes, and 8 to 14 is charge range: the scream
    [InlineData(12f, true, 3)] // a hit widens AggroDistance to 39
    [InlineData(20f, true, 1)] // awake out of every attack range: walks
    [InlineData(5f, true, 1)]
    public void MutantWakesWithinAggroDistanceAndPicksItsAttackByDistance(float distance, bool hit, int state)
    {
        Player(new Vector3(0, 0, distance));
        GameObject boss = Spawn(MonsterSpawner.Monsters.MUTANT, Vector3.zero);
        if (hit)
        {
            // The hit lands before the two frames, so the wider aggro distance is already in
            // effect when the state is chosen.
            boss.GetComponent<EnemyHealth>().Damage(1);
        }
        Host.Frames(2);
        Assert.Equal(state, State(boss));
    }

    [Fact]
    public void MutantsCloseAttacksFollowItsSeededDrawsAndTheSwingHits()
    {
        UnityEngine.Random.InitState(4);
        // The expected choices are drawn from a generator seeded with 4. A draw of 0 must show
        // melee (2) and any other draw the jump (4).
        int[] draws = Enumerable.Range(0, 4).Select(_ => UnityEngine.Random.Range(0, 2)).ToArray();
        // Two units away the player is inside the close-attack range.
        GameObject player = Player(new Vector3(0, 0, 2));
        GameObject boss = Spawn(MonsterSpawner.Monsters.MUTANT, Vector3.zero);
        foreach (int draw in draws)
        {
            Host.Frame();
            Assert.Equal(draw == 0 ? 2 : 4, State(boss)); // melee or jump
            if (draw == 0)
            {
                Clip(boss, "SwingAttack", "MeleeAttackSound");
                // 86 is 14 lost from 100 by the swing.
                Assert.Equal(86, player.GetComponent<PlayerStats>().currentHP);
            }
            SixSteps(boss);
            Assert.Equal(7, State(boss)); // the stomp ends it
        }
        // Makes sure the seed gives at least one melee draw, so the swing branch actually runs.
        Assert.Contains(0, draws);
    }

    [Theory]
    [InlineData(30f, 16f)] // more than tackleDamage 20: hit for 20 less the warrior's 30 %
    [InlineData(20f, 2f)] // a hit of the dying boss that would kill leaves 2 HP
    [InlineData(2f, 2f)] // a player at 2 is spared (the run ends in the trip)
    public void DyingMutantsChargeSparesAPlayerItWouldKill(float hp, float left)
    {
        // At 30 the player starts out of reach. Zero health puts the boss in its dying behaviour
        // before the charge is sent. The player is then moved to 2, in the charge's path.
        GameObject player = Player(new Vector3(0, 0, 30));
        GameObject boss = Spawn(MonsterSpawner.Monsters.MUTANT, Vector3.zero);
        boss.GetComponent<EnemyHealth>().enemyHealth = 0;
        player.GetComponent<PlayerStats>().currentHP = hp;
        boss.SendMessage("ChargeActivateAttack");
        player.transform.position = new Vector3(0, 0, 2);
        Host.Frame();
        Assert.Equal(left, player.GetComponent<PlayerStats>().currentHP);
        // In every row, spared or not, the knockback must give the player a z velocity of 12000.
        Assert.Equal(new Vector3(0, 0, 12000), player.GetComponent<Rigidbody>().velocity);
    }

    [Theory]
    [InlineData("Wall")]
    [InlineData("Shield")]
    public void MutantChargeCrashesIntoAWallOrShieldFallsAndGetsUp(string tag)
    {
        // The player at 9 is in charge range. The 4 by 4 by 0.5 box at z = 5 stands between them,
        // tagged Wall or Shield.
        GameObject player = Player(new Vector3(0, 0, 9));
        GameObject boss = Spawn(MonsterSpawner.Monsters.MUTANT, Vector3.zero);
        World.Box(World.Node("Obstacle", null, tag), new Vector3(4, 4, 0.5f), false).transform.position = new Vector3(0, 0, 5);
        Host.Frame();
        Clip(boss, "RunningStart", "ChargeActivateAttack");
        // State 15 is the crash. The player behind the obstacle must keep all 100 HP.
        Assert.True(Host.RunUntil(() => State(boss) == 15, 2));
        Assert.Equal(100, player.GetComponent<PlayerStats>().currentHP);
        // After getting up and moving again, the boss must be walking (1) with its agent running.
        Clip(boss, "StandUpFunction", "MovementFunction");
        Assert.Equal(1, State(boss));
        Assert.False(boss.GetComponent<NavMeshAgent>().isStopped);
    }

    [Fact]
    public void SummonerSleepsUntilItsShieldIsEnteredThenReactsRunsToItsSpotAndCasts()
    {
        GameObject player = Player(new Vector3(0, 0, -10));
        // The summoner stands at the origin with two spots at x = 6 and x = -6.
        GameObject golem = World.Summoner(Vector3.zero, new Vector3(6, 0, 0), new Vector3(-6, 0, 0));
        Host.Frame();
        Assert.Equal(0, State(golem));
        Assert.True(golem.GetComponent<NavMeshAgent>().isStopped);

        // Moving from -10 to -3 enters the shield. The player must be pushed back at -6 in z, and
        // the summoner must react (1).
        player.transform.position = new Vector3(0, 0, -3);
        Host.Frame();
        Assert.Equal(new Vector3(0, 0, -6), player.GetComponent<Rigidbody>().velocity);
        Assert.Equal(1, State(golem));
        // Each event moves the summoner one state on, from 1 to 4. After the surprise it faces -z,
        // toward the player.
        Clip(golem, "TurnAroundAfterReactingAnimation");
        Assert.Equal(2, State(golem));
        Clip(golem, "SurprisedAfterTurningAnimation");
        Assert.Equal(3, State(golem));
        Assert.Equal(new Vector3(0, 0, -1), golem.transform.forward);
        Clip(golem, "StartRunningAnimation");
        Assert.Equal(4, State(golem));
        // Within 3 s the summoner must reach casting (6). After 0.1 s more it must stand on one of
        // the two spots, so |x| is 6.
        Assert.True(Host.RunUntil(() => State(golem) == 6, 3));
        Host.Run(0.1f);
        Assert.Equal(6, Mathf.Abs(golem.transform.position.x));

        // With the player placed one unit in +z, the slam must turn the summoner to face +z. It
        // must make an EnemyAttack box of size 2 and take 3.5 HP.
        player.transform.position = golem.transform.position + new Vector3(0, 0, 1);
        Clip(golem, "InstantiateGroundSlam");
        Assert.Equal(new Vector3(0, 0, 1), golem.transform.forward);
        Assert.Equal(new Vector3(2, 2, 2), GameObject.FindGameObjectWithTag("EnemyAttack").GetComponent<BoxCollider>().size);
        Assert.Equal(96.5f, player.GetComponent<PlayerStats>().currentHP);
        // The slam's hitbox must be gone within 0.7 s while the summoner keeps casting.
        Host.Run(0.7f);
        Assert.Null(GameObject.FindGameObjectWithTag("EnemyAttack"));
        Assert.Equal(6, State(golem));
    }

    [Theory]
    [InlineData("Player", 1)]
    [InlineData("Enemy", 0)]
    public void OnlyAPlayerInItsShieldAlarmsTheSummoner(string tag, int state)
    {
        GameObject golem = World.Summoner(Vector3.zero, new Vector3(6, 0, 0));
        GameObject visitor = World.Node("Visitor", null, tag);
        // A Rigidbody is added because Unity reports trigger contacts only when one of the two
        // colliders has one.
        visitor.AddComponent<Rigidbody>();
        World.Box(visitor, Vector3.one, false).transform.position = new Vector3(0, 0, -2);
        // Two units from the origin the box is inside the shield. Only the Player tag is expected
        // to alarm the summoner; an Enemy leaves it asleep (0).
        Host.Frames(2);
        Assert.Equal(state, State(golem));
    }
}
