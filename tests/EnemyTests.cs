// The enemies from spawn to removal (spider, goblin archer, troll, spawners) and the
// rules their choices rest on, on prefabs built as the game's, with the clips' events sent by name.
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// Each test drives the enemy prefabs in the town, loaded offline or as master by Town, or joined
/// as a client through Client, and steps time with Host. An enemy's behaviour is read from its
/// animator integer. Play waits for a given state value and then fires the named clip events by
/// SendMessage, which moves an enemy on from one step to the next. Dies chains the lethal hit, the
/// dying state and the dissolve-and-wait timing, then checks that the enemy is removed. xUnit
/// builds a fresh instance for each test, so World.Enemies runs before every test.
/// </summary>
public class EnemyTests : Scene
{
    public EnemyTests() => World.Enemies();

    /// <summary>The town as the master client of a room loads it, or offline.</summary>
    static void Town(bool master = true)
    {
        // In master mode it connects and lets a frame pass, then creates room "Arena" and steps
        // again, so the town loads with this client as the room's creator.
        if (master)
        {
            PhotonNetwork.ConnectUsingSettings();
            Host.Frame();
            PhotonNetwork.CreateRoom("Arena");
            Host.Frame();
        }
        // With master false nothing connects here, so the town loads offline, unless Client has
        // already joined a room before calling this.
        Host.LoadScene(World.Town);
    }

    /// <summary>The town of a client that joined the room another client hosts as master.</summary>
    static RemoteClient Client()
    {
        // A separate peer named "Host" creates "Arena" first, so this client joins it and is not
        // master. The returned peer lets a test instantiate, raise events and stream as that
        // master.
        RemoteClient host = PhotonServer.Connect("Host");
        host.CreateRoom("Arena");
        PhotonNetwork.ConnectUsingSettings();
        Host.Frame();
        PhotonNetwork.JoinRoom("Arena");
        Host.Frame();
        Town(false);
        return host;
    }

    /// <summary>
    /// Every spawn stands at x 50, and at z 0 unless given, so a player placed at (50, 0, d) is d
    /// away along the spawn's forward axis.
    /// </summary>
    static GameObject Spawn(string prefab, float z = 0) =>
        (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemy_Prefabs/" + prefab), new Vector3(50, 0, z), Quaternion.identity);

    /// <summary>
    /// Spiders and trolls keep their state in "AnimationStates" and goblins in "AnimationState", so
    /// goblin calls always pass the parameter.
    /// </summary>
    static int State(GameObject enemy, string parameter = "AnimationStates") => enemy.GetComponent<Animator>().GetInteger(parameter);

    /// <summary>Runs until the animator shows the state, then sends the events its clip sends.</summary>
    static void Play(GameObject enemy, string parameter, int state, params string[] events)
    {
        // The failure message reports the state the animator last showed, so a timeout tells which
        // state the enemy got stuck in.
        Assert.True(Host.RunUntil(() => State(enemy, parameter) == state, 10), parameter + " is " + State(enemy, parameter));
        foreach (string clipEvent in events)
        {
            // SendMessage calls the method of that name on every component of the enemy, as an
            // animation event would.
            enemy.SendMessage(clipEvent);
        }
    }

    /// <summary>Kills the enemy: it stops and plays its dying clip (seed 0 drops the orb), and goes
    /// once it has dissolved in 3 s and waited its time.</summary>
    static void Dies(GameObject enemy, string parameter, int dying, float wait, params string[] events)
    {
        // 100 is more than any health these tests give an enemy (10 offline, 30 from a spawner, 40
        // by event).
        enemy.GetComponent<EnemyHealth>().Damage(100);
        // The seed is set after the hit but before any frame runs, so the drop roll made while
        // dying is the same on every run.
        Random.InitState(0);
        Play(enemy, parameter, dying, events);
        // A dying enemy can neither move nor be hit, because both its agent and its box collider
        // are off.
        Assert.False(enemy.GetComponent<NavMeshAgent>().enabled || enemy.GetComponent<BoxCollider>().enabled);
        Assert.True(enemy.transform.Find("HealingOrb").gameObject.activeSelf);
        // With wait 25 the enemy must still exist at 3 + 25 - 0.5 = 27.5 s and be gone by 28.5 s,
        // which brackets its removal at 28 s. The 0.1 s steps keep the bracket tight.
        Host.Run(3 + wait - 0.5f, 0.1f);
        // Unity's == reports a destroyed object as null, which a plain null check would not.
        Assert.True(enemy != null);
        Host.Run(1, 0.1f);
        Assert.True(enemy == null);
    }

    [Fact]
    public void SpiderAlarmsChasesBitesOnceThenDiesDissolvesAndCountsTheKill()
    {
        // Loaded as master, the town already holds a SpiderSpawner, and its HeyMonster is the
        // spider under test.
        Town();
        PlayerStats player = Player(new Vector3(3, 0, 18)).GetComponent<PlayerStats>();
        Host.Frame();
        GameObject spider = GameObject.Find("SpiderSpawner").GetComponent<MonsterSpawner>().HeyMonster;
        // State 1 is alarmed and state 3 is the attack. biteColliderActivate opens the bite, and
        // the next half-second of contact deals the damage.
        Play(spider, "AnimationStates", 1, "Alarmed");
        Play(spider, "AnimationStates", 3, "biteColliderActivate");
        Host.Run(0.5f);
        // Bite 6 scaled by 0.7 leaves 100 - 4.2 = 95.8. A second bite in that half-second would
        // give 91.6 and fail.
        Assert.Equal(100 - 6 * 0.7f, player.currentHP, 3);
        // The collider has switched itself off after the hit, which is what limits the spider to
        // one bite.
        Assert.False(spider.GetComponent<SpiderReloaded>().biteCollider.enabled);
        // The spider waits 25 s after dissolving, and addQuestItem is the clip event that counts
        // the kill.
        Dies(spider, "AnimationStates", 5, 25, "StartDissolving", "addQuestItem");
        // questItems is keyed by the quest's text and holds the number of kills.
        Assert.Equal(1, QuestManager.questManager.questItems["Kill spiders."]);
    }

    // Aggro 10, stopping distance 1: at 12 it idles, at 1.5 it is alarmed (radius 12), at 0.9 it attacks
    [Theory]
    [InlineData(12, 0, 10)]
    [InlineData(1.5f, 1, 12)]
    [InlineData(0.9f, 3, 10)]
    public void SpiderIdlesIsAlarmedOrAttacksByDistance(float distance, int state, float radius)
    {
        Town(false);
        SpiderReloaded spider = Spawn("SPIDER").GetComponent<SpiderReloaded>();
        // A spawned spider has no spawner, so its SpawnPoint is set by hand to where it stands.
        spider.SpawnPoint = spider.transform.position;
        spider.GetComponent<NavMeshAgent>().stoppingDistance = 1;
        Player(new Vector3(50, 0, distance));
        Host.Frame();
        Assert.Equal(state, State(spider.gameObject));
        // aggroRadius is 12 only in the alarmed case and 10 when idle or attacking.
        Assert.Equal(radius, spider.aggroRadius);
    }

    // Home means within 0.2 of the spawn point, so the agent here stops at 0 (the prefab's 1.5 never gets there)
    [Fact]
    public void SpiderPast30FromSpawnWalksHomeThenGuardsAgain()
    {
        Town(false);
        // It stands 31 from its spawn point, past the 30 limit, and the player is 2 beyond it at
        // 33.
        SpiderReloaded spider = Spawn("SPIDER", 31).GetComponent<SpiderReloaded>();
        spider.SpawnPoint = new Vector3(50, 0, 0);
        spider.GetComponent<NavMeshAgent>().stoppingDistance = 0;
        GameObject player = Player(new Vector3(50, 0, 33));
        spider.SendMessage("Alarmed");
        Host.Frame();
        // After Alarmed and one frame, it has flagged returnToSpawn and gone to state 2 instead of
        // chasing.
        Assert.True(spider.returnToSpawn);
        Assert.Equal(2, State(spider.gameObject));
        // It walks home in 0.1 s steps. Reaching state 0 within 10 s means it came within 0.2 of
        // the spawn and cleared both flags.
        Assert.True(Host.RunUntil(() => State(spider.gameObject) == 0, 10, 0.1f));
        Assert.False(spider.returnToSpawn || spider.wasAlarmed);
        // A player 5 from spawn is back inside aggro 10, so the spider is alarmed anew.
        player.transform.position = new Vector3(50, 0, 5);
        Host.Frame();
        Assert.Equal(1, State(spider.gameObject));
    }

    // A slow (a zone's speed 0.5) holds for a second, and a stun after it for another
    [Theory]
    [InlineData("SPIDER", 4)]
    [InlineData("TrollGiant", 3)]
    public void SlowAndStunEachHoldForOneSecond(string prefab, int damagedState)
    {
        Town(false);
        GameObject enemy = Spawn(prefab);
        // The player stands 30 away, beyond aggro, so after each effect the enemy returns to idle
        // state 0.
        Player(new Vector3(50, 0, 30));
        MonoBehaviour ai = enemy.GetComponent<SpiderReloaded>() ?? (MonoBehaviour)enemy.GetComponent<TrollGiant>();
        NavMeshAgent agent = enemy.GetComponent<NavMeshAgent>();
        // The checks at 0.95 s and 1.05 s bracket the one-second slow, after which the speed goes
        // back to 3.5.
        agent.speed = 0.5f;
        Host.Run(0.95f);
        Assert.Equal(0.5f, agent.speed);
        Host.Run(0.1f);
        Assert.Equal(3.5f, agent.speed);
        // The two AIs are different types, so World.Set writes isStunned by name on whichever one
        // the prefab carries. The stun then shows the damaged state (4 for the spider, 3 for the
        // troll) for a second.
        World.Set(ai, "isStunned", true);
        Host.Run(0.95f);
        Assert.Equal(damagedState, State(enemy));
        Host.Run(0.1f);
        Assert.Equal(0, State(enemy));
    }

    // An arena fighter, found by its tag, is chased; once it is gone each carries on
    [Theory]
    [InlineData("SPIDER", "AnimationStates", "Alarmed")]
    [InlineData("GOBLIN", "AnimationState", "Alarmed")]
    [InlineData("TrollGiant", "AnimationStates")]
    public void AnEnemyCarriesOnOnceTheArenaFighterItChasesIsGone(string prefab, string parameter, params string[] events)
    {
        Town(false);
        GameObject enemy = Spawn(prefab);
        // Spawned at the origin, the enemy is 8 from the fighter.
        enemy.transform.position = Vector3.zero; // on its spawn point
        GameObject fighter = Player(new Vector3(0, 0, 8));
        // The tag PvP1 marks an arena fighter.
        fighter.tag = "PvP1";
        Host.Frame();
        // The troll needs no event, while the spider and the goblin are sent Alarmed to start the
        // chase.
        foreach (string clipEvent in events)
        {
            enemy.SendMessage(clipEvent);
        }
        Host.Run(1.5f);
        // After 1.5 s the enemy must have left state 0 for the fighter.
        Assert.NotEqual(0, State(enemy, parameter));
        // The test ends after three more frames, so it checks that each AI keeps running once the
        // target it chases is destroyed.
        Object.Destroy(fighter);
        Host.Frames(3);
    }

    [Fact]
    public void GoblinIsAlarmedThrowsAKnifeThatHurtsThenDiesDissolvesAndCountsTheKill()
    {
        Town();
        // The goblin spawner is built at x 30, and the player stands 9 from it.
        MonsterSpawner spawner = World.MonsterSpawnerNode("GoblinSpawner", MonsterSpawner.Monsters.GOBLIN, new Vector3(30, 0, 0));
        PlayerStats player = Player(new Vector3(30, 0, 9)).GetComponent<PlayerStats>();
        Host.Frame();
        GameObject goblin = spawner.HeyMonster;
        Play(goblin, "AnimationState", 1, "Alarmed");
        // State 4 is the throw. SpawnProjectile makes the knife, and AttackFinished ends the
        // attack.
        Play(goblin, "AnimationState", 4, "SpawnProjectile", "AttackFinished");
        RangerProjectile knife = Object.FindObjectOfType<RangerProjectile>();
        Assert.Equal("EnemyAttack", knife.tag);
        // The knife starts 0.5 up and 1.5 ahead of the goblin. Vector3 == compares within Unity's
        // small tolerance.
        Assert.True(goblin.transform.position + Vector3.up * 0.5f + goblin.transform.forward * 1.5f == knife.transform.position);
        Assert.Equal((6f, 10f), (knife.attackDamage, knife.projectileSpeed));
        Host.Run(1);
        // Knife damage 6 scaled by 0.7 gives 95.8 after a second of flight, and the knife is
        // destroyed on the hit.
        Assert.Equal(100 - 6 * 0.7f, player.currentHP, 3);
        Assert.True(knife == null);
        // Goblins wait 10 s after dissolving. The kill is counted without an addQuestItem event.
        Dies(goblin, "AnimationState", 6, 10, "StartDissolving");
        Assert.Equal(1, QuestManager.questManager.questItems["Kill goblins."]);
    }

    // Aggro 10 stops it at 7: it walks in at 8, keeps its state at 6.5, at 5 backs away a quarter
    // of the offset with its back collider on, and holds still once that touches a wall
    [Fact]
    public void GoblinWalksInAt8HoldsAt65BacksAwayAt5UntilAWall()
    {
        Town(false);
        GameObject goblin = Spawn("GOBLIN");
        // The Wall-tagged box is 4 wide and 0.5 deep at z -1, so it spans z -1.25 to -0.75 behind
        // the goblin.
        GameObject wall = World.Node("Wall", null, "Wall");
        wall.transform.position = new Vector3(50, 0.5f, -1);
        World.Box(wall, new Vector3(4, 1, 0.5f), false);
        GameObject player = Player(new Vector3(50, 0, 8));
        Host.Frame();
        Assert.Equal(1, State(goblin, "AnimationState"));
        goblin.SendMessage("AttackFinished");
        player.transform.position = new Vector3(50, 0, 6.5f);
        Host.Frame();
        Assert.Equal(1, State(goblin, "AnimationState"));
        player.transform.position = new Vector3(50, 0, 5);
        Host.Frame();
        Assert.Equal(3, State(goblin, "AnimationState"));
        Assert.True(goblin.GetComponent<GoblinAI>().backCollider.enabled);
        // Worked case: the offset from the player at 5 to the goblin at 0 is -5, and a quarter of
        // it is -1.25, so the destination is (50, 0, -1.25), on the wall's far face.
        Assert.True(new Vector3(50, 0, -1.25f) == goblin.GetComponent<NavMeshAgent>().destination);
        Host.Frame();
        // On the next frame the back collider meets the wall, and state 9 holds the goblin still.
        Assert.Equal(9, State(goblin, "AnimationState"));
    }

    // MaxAngle 60 and radius 10; the ray's first hit must be the player
    [Theory]
    [InlineData(0, 5, false, true)]
    [InlineData(3, 5, false, true)]
    [InlineData(5, 1, false, false)]
    [InlineData(0, -5, false, false)]
    [InlineData(0, 12, false, false)]
    [InlineData(0, 5, true, false)]
    public void GoblinSeesAPlayerOnlyFirstOnItsRayWithinItsAngle(float x, float z, bool blocked, bool seen)
    {
        // There is no town here. The goblin at (50, 0, 0) faces +z, so a player at (50 + x, 0, z)
        // lies x across and z ahead.
        GoblinAI goblin = Spawn("GOBLIN").GetComponent<GoblinAI>();
        GameObject player = Player(new Vector3(50 + x, 0, z));
        if (blocked)
        {
            // The crate stands at z 2.5, halfway to the player at z 5, in the line between them.
            World.Box(World.Node("Crate"), Vector3.one, false).transform.position = new Vector3(50, 1, 2.5f);
        }
        // Worked cases: (3, 5) is 31° off forward and 5.8 away, so it is seen. (5, 1) is 79° off,
        // (0, -5) is behind, and (0, 12) is past radius 10.
        Assert.Equal(seen, goblin.inFOV(goblin.transform, player.transform, 60, 10));
    }

    [Fact]
    public void AlarmedGoblinWithNoTargetWalksBackToItsSpawnPointAndSits()
    {
        // There is no town and no player, so once alarmed the goblin, 5 from its spawn, has no
        // target.
        GoblinAI goblin = Spawn("GOBLIN", 5).GetComponent<GoblinAI>();
        goblin.SpawnPoint = new Vector3(50, 0, 0);
        Host.Frame();
        goblin.SendMessage("Alarmed");
        // State 7 is sitting at home. The goblin must reach it within 3 s, within 0.2 of the
        // spawn, with wasAlarmed cleared.
        Assert.True(Host.RunUntil(() => State(goblin.gameObject, "AnimationState") == 7, 3));
        Assert.True(Vector3.Distance(goblin.transform.position, goblin.SpawnPoint) < 0.2f);
        Assert.False(goblin.wasAlarmed);
    }

    [Fact]
    public void TrollWalksUpBitesAnArenaFighterOnceThenDiesDissolvesAndGoes()
    {
        Town();
        MonsterSpawner spawner = World.MonsterSpawnerNode("TrollSpawner", MonsterSpawner.Monsters.TrollGiant, new Vector3(30, 0, 0));
        // Only an arena fighter stands 6 from the spawner, so the troll targets it through its
        // PvP1 tag.
        GameObject fighter = Player(new Vector3(30, 0, 6));
        fighter.tag = "PvP1";
        Host.Frame();
        GameObject troll = spawner.HeyMonster;
        // State 1, walking, needs no event. State 2 is the bite, which handColliderActivate opens.
        Play(troll, "AnimationStates", 1);
        Play(troll, "AnimationStates", 2, "handColliderActivate");
        Host.Run(0.5f);
        // 6 scaled by 0.7 again leaves the fighter at 95.8.
        Assert.Equal(100 - 6 * 0.7f, fighter.GetComponent<PlayerStats>().currentHP, 3);
        Assert.False(troll.GetComponent<TrollGiant>().handCollider.enabled);
        // Sent as the clip would at the end of the bite, before the death.
        troll.SendMessage("handColliderDeactivate");
        // The troll's dying state is 4, and it waits 25 s after dissolving.
        Dies(troll, "AnimationStates", 4, 25, "StartDissolving");
    }

    // Offline each has 10 health, and one player's hit (20 to 24) kills it
    [Theory]
    [InlineData("GOBLIN", "AnimationState", 6)]
    [InlineData("TrollGiant", "AnimationStates", 4)]
    public void OfflineGoblinAndTrollDieOfAPlayersHit(string prefab, string parameter, int dying)
    {
        Town(false);
        GameObject enemy = Spawn(prefab);
        Player(new Vector3(50, 0, 30));
        // A hitbox carrying PlayerAttack and its tag overlaps the enemy at its spawn and deals the
        // hit.
        GameObject hitbox = World.Node("Hitbox", null, "PlayerAttack");
        hitbox.transform.position = new Vector3(50, 0.5f, -0.5f);
        World.Box(hitbox, Vector3.one, true);
        hitbox.AddComponent<PlayerAttack>();
        // Without a spawner the health is the offline 10, so this one hit brings the enemy to its
        // dying state.
        Play(enemy, parameter, dying);
        Assert.True(enemy.GetComponent<EnemyHealth>().enemyHealth <= 0);
    }

    // With stopping distance 3 the troll walks at 2.5 unless mid-bite, attacks at 1.5, keeps its
    // state at 5 mid-bite, and goes for an arena fighter before a nearer player
    [Theory]
    [InlineData(12, false, false, 0)]
    [InlineData(2.5f, false, false, 1)]
    [InlineData(2.5f, true, false, 2)]
    [InlineData(1.5f, false, false, 2)]
    [InlineData(5, true, false, 0)]
    [InlineData(1.5f, false, true, 0)]
    public void TrollWalksOrAttacksByDistanceToItsTarget(float distance, bool biting, bool fighterAt12, int state)
    {
        Town(false);
        GameObject troll = Spawn("TrollGiant");
        troll.GetComponent<NavMeshAgent>().stoppingDistance = 3;
        Player(new Vector3(50, 0, distance));
        // The fighter at 12 is chosen over the player at 1.5, so the troll idles as it would with
        // a target at 12.
        if (fighterAt12)
        {
            Player(new Vector3(50, 0, 12)).tag = "PvP1";
        }
        if (biting)
        {
            // Mid-bite, 2.5 gives state 2 instead of walking's 1, and 5 gives 0.
            troll.SendMessage("handColliderActivate");
        }
        Host.Frame();
        Assert.Equal(state, State(troll));
    }

    [Fact]
    public void MasterSpawnerHandsItsStatsToTheRoomEnemyAndRespawnsIt()
    {
        Town();
        MonsterSpawner spawner = World.MonsterSpawnerNode("GoblinSpawner", MonsterSpawner.Monsters.GOBLIN, new Vector3(30, 0, 0));
        // These fields are set before the first frames, so the instantiation carries them.
        spawner.enemyRotation = 90;
        spawner.fovAngle = 45;
        Host.Frames(2);
        GoblinAI goblin = spawner.HeyMonster.GetComponent<GoblinAI>();
        // The data is ordered as health 30, damage 6, aggro 10, angle 45, spawn point, rotation 90
        // and spawner name, as the next three asserts confirm.
        Assert.Equal(new object[] { 30f, 6f, 10f, 45f, new Vector3(30, 0, 0), 90f, "GoblinSpawner" }, goblin.GetComponent<PhotonView>().InstantiationData);
        Assert.Equal((30f, 6f, 10f, 45f), (goblin.GetComponent<EnemyHealth>().enemyHealth, goblin.attackDamage, goblin.defaultAggroRadius, goblin.maxAngle));
        Assert.True(goblin.SpawnPoint == spawner.transform.position && goblin.transform.parent == spawner.transform);
        Assert.Equal(90, goblin.transform.eulerAngles.y, 3);
        PhotonNetwork.Destroy(goblin.gameObject);
        // The respawn comes 5 s after the loss: the spawner is still empty at 4.9 s and refilled
        // by 5.1 s.
        Host.Run(4.9f);
        Assert.True(spawner.HeyMonster == null);
        Host.Run(0.2f);
        Assert.NotNull(spawner.HeyMonster.GetComponent<GoblinAI>());
        // The countdown is back at 10 along with the new goblin.
        Assert.Equal(10, spawner.respawnCurrentTime);
    }

    [Fact]
    public void ClientSpawnerAdoptsTheMastersEnemyAndFollowsItsCountdown()
    {
        RemoteClient host = Client();
        Host.Frame();
        MonsterSpawner spawner = GameObject.Find("SpiderSpawner").GetComponent<MonsterSpawner>();
        // A client spawns nothing itself, so HeyMonster stays empty until the master's spider
        // arrives.
        Assert.True(spawner.HeyMonster == null);
        GameObject spider = host.Instantiate("Prefabs/Enemy_Prefabs/SPIDER", spawner.transform.position, Quaternion.identity, 0,
            new object[] { 30f, 6f, 10f, 90f, spawner.transform.position, 0f, "SpiderSpawner" });
        Host.Frame();
        // The spawner adopts the spider whose data carries its name.
        Assert.Equal(spider, spawner.HeyMonster);
        // The master streams its countdown over the spawner's PhotonView, and the client copies
        // 7.5 within 0.2 s.
        host.SendStream(spawner.GetComponent<PhotonView>(), 7.5f);
        Host.Run(0.2f);
        Assert.Equal(7.5f, spawner.respawnCurrentTime);
    }

    [Fact]
    public void SpawnEventFromAnotherClientRebuildsSpiderAndGoblinButAMalformedOneIsDropped()
    {
        RemoteClient host = Client();
        MonsterSpawner goblinSpawner = World.MonsterSpawnerNode("GoblinSpawner", MonsterSpawner.Monsters.GOBLIN, new Vector3(30, 0, 0));
        MonsterSpawner spiderSpawner = GameObject.Find("SpiderSpawner").GetComponent<MonsterSpawner>();
        RaiseEventOptions others = new RaiseEventOptions { Receivers = ReceiverGroup.Others };
        Vector3 at = new Vector3(5, 0, 5);
        // Event 0 carries position, rotation, view ID 2001, health, damage and aggro. Health sent
        // as int 40 is malformed, so no enemy is built.
        host.RaiseEvent(0, new object[] { at, Quaternion.identity, 2001, 40, 8f, 12f }, others, new SendOptions());
        Host.Frame();
        Assert.True(goblinSpawner.HeyMonster == null && spiderSpawner.HeyMonster == null);
        // The same payload with 40f rebuilds both the spider and the goblin with view ID 2001 and
        // these stats.
        host.RaiseEvent(0, new object[] { at, Quaternion.identity, 2001, 40f, 8f, 12f }, others, new SendOptions());
        Host.Frames(2);
        SpiderReloaded spider = spiderSpawner.HeyMonster.GetComponent<SpiderReloaded>();
        GoblinAI goblin = goblinSpawner.HeyMonster.GetComponent<GoblinAI>();
        Assert.Equal((40f, 8f, 12f, 2001), (spider.GetComponent<EnemyHealth>().enemyHealth, spider.biteDamage, spider.defaultAggroRadius, spider.GetComponent<PhotonView>().ViewID));
        Assert.Equal((40f, 8f, 12f, 2001), (goblin.GetComponent<EnemyHealth>().enemyHealth, goblin.attackDamage, goblin.defaultAggroRadius, goblin.GetComponent<PhotonView>().ViewID));
        // The event's position becomes the spider's place and the spawn point of both enemies.
        Assert.True(spider.transform.position == at && spider.SpawnPoint == at && goblin.SpawnPoint == at);
    }

    [Fact]
    public void EnemySpawnerAsMasterSpawnsASpiderUnderItselfAndAnotherOnceItIsGone()
    {
        Town();
        EnemySpawner spawner = World.EnemySpawnerNode(new Vector3(60, 0, 0), 2, 5);
        // son is static, so it holds the latest spider that any EnemySpawner made.
        GameObject first = EnemySpawner.son;
        Assert.Equal(spawner.transform, first.transform.parent);
        Assert.NotNull(first.GetComponent<SpiderReloaded>());
        Host.Frames(2);
        // Health reads 30 only after two frames.
        Assert.Equal(30f, first.GetComponent<EnemyHealth>().enemyHealth);
        PhotonNetwork.Destroy(first);
        // The replacement comes after 2 s: son still holds the destroyed spider at 1.9 s and a new
        // one at 2.1 s.
        Host.Run(1.9f);
        Assert.Equal(first, EnemySpawner.son);
        Host.Run(0.2f);
        Assert.NotEqual(first, EnemySpawner.son);
        Assert.Equal(spawner.transform, EnemySpawner.son.transform.parent);
    }
}
