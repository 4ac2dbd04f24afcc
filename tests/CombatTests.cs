// Combat through trigger contacts and clicks on objects built as the game's prefabs are;
// damage reaches EnemyHealth, PlayerStats and ShieldStats through IDamageable.
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class CombatTests : Scene
{
    /// <summary>
    /// One resource path serves both the offline spiders and the networked spawns.
    /// </summary>
    const string SpiderPath = "Prefabs/Enemy_Prefabs/SPIDER";
    // MonsterSpawner's instantiation data: health, damage, aggro, fov, spawn point, rotation, spawner.
    static readonly object[] SpiderData = { 30f, 6f, 10f, 90f, Vector3.zero, 0f, "Spawner" };
    /// <summary>
    /// The constructor turns the main camera to a tilted rotation, so the damage number's facing
    /// check has a real orientation to match.
    /// </summary>
    readonly Camera camera;

    public CombatTests()
    {
        camera = World.MainCamera();
        camera.transform.rotation = Quaternion.Euler(50, 30, 0);
    }

    static GameObject Spider(Vector3 at) => (GameObject)Object.Instantiate(Resources.Load(SpiderPath), at, Quaternion.identity);

    static T Hitbox<T>(string tag, Vector3 at, Transform parent = null) where T : Component
    {
        // The tag and box are set first and component T is added last, so T starts on a tagged
        // object that already has a collider.
        GameObject box = World.Node("Hitbox", parent, tag);
        box.transform.position = at;
        World.Box(box, Vector3.one, true);
        return box.AddComponent<T>();
    }

    // The Player or SPIDER prefab, a shield, a player holding one, a Mutant's body, or a plain box.
    static GameObject Target(string kind, string tag, Vector3 at)
    {
        // "ShieldedPlayer" ends with "Player", so it builds a player, who then gets a shield child
        // below. "Box" falls through to a plain node, which is then placed and given a 2 by 2 by 2
        // box.
        GameObject go = kind == "Spider" ? Spider(at) : kind == "Shield" ? World.ShieldObject(tag, at).gameObject
            : kind == "Mutant" ? World.MutantBody(at) : kind.EndsWith("Player") ? Player(at) : World.Node(kind);
        if (kind == "ShieldedPlayer")
        {
            World.ShieldObject("Shield", at, go.transform);
        }
        if (kind == "Box")
        {
            go.transform.position = at;
            World.Box(go, new Vector3(2, 2, 2), false);
        }
        // Set last, so the given tag replaces any tag from a prefab.
        go.tag = tag;
        return go;
    }

    // One frame with one physics step.
    static void Step() => Host.Frame(Time.fixedDeltaTime);

    /// <summary>
    /// Reads a shield first, then player stats, then enemy health. An object with none of these
    /// reads 0, so a plain box always shows 0 lost.
    /// </summary>
    static float Hp(GameObject go) => go.GetComponent<ShieldStats>()?.currentHP ?? go.GetComponent<PlayerStats>()?.currentHP ?? go.GetComponent<EnemyHealth>()?.enemyHealth ?? 0;

    static RemoteClient Room(bool master = true)
    {
        // SpiderData's last entry names this "Spawner" node.
        World.Node("Spawner");
        RemoteClient other = PhotonServer.Connect("Other");
        PhotonNetwork.ConnectUsingSettings();
        Host.Frame();
        // When we are master we create the room and the other client joins after the frame.
        // Otherwise the other client creates it and we join.
        if (master)
        {
            PhotonNetwork.CreateRoom("R");
        }
        else
        {
            other.CreateRoom("R");
            PhotonNetwork.JoinRoom("R");
        }
        Host.Frame();
        other.JoinRoom("R");
        return other;
    }

    [Fact]
    public void SwordSwingHitsSpiderOnceLeavingAHitEffectForASecond()
    {
        GameObject player = Player();
        EnemyHealth spider = Spider(new Vector3(0, 0, 1.5f)).GetComponent<EnemyHealth>();
        Weapon sword = player.GetComponent<PlayerCombat>().currentWeapon;
        // Enabling the sword's collider stands in for a swing. After one step the spider's 10 HP
        // must be down to between 1 and 4, and the collider off so it hits once.
        sword.GetComponent<BoxCollider>().enabled = true;
        Step();
        Assert.Same(sword.weaponAvatar, player.GetComponent<Animator>().avatar);
        Assert.InRange(spider.enemyHealth, 1, 4);
        Assert.False(sword.weaponCollider.enabled);
        Assert.NotNull(GameObject.Find("HitEffect(Clone)"));
        Host.Run(1);
        Assert.Null(GameObject.Find("HitEffect(Clone)"));
        // After resetShader the mesh must carry a material distinct from characterMaterial but
        // with the same name.
        sword.playerMesh = player.AddComponent<SkinnedMeshRenderer>();
        sword.resetShader();
        Assert.NotSame(sword.characterMaterial, sword.playerMesh.material);
        Assert.Equal(sword.characterMaterial.name, sword.playerMesh.material.name);
    }

    [Theory]
    [InlineData("PvP1", "Shield", "PvP3", false, 1, 5)]
    [InlineData("PvP2", "Spider", "Enemy", true, 6, 11)]
    [InlineData("Player", "Spider", "Enemy", true, 10, 19)]
    [InlineData("PvP4", "Shield", "PvP4", false, 0, 0)]
    [InlineData("Player", "Shield", "PvP1", false, 0, 0)]
    public void WeaponHitsRivalTeamsAndEnemiesAndHealsWithHealEffect(string team, string kind, string tag, bool heal, int min, int max)
    {
        GameObject player = Player();
        player.tag = team;
        PlayerStats stats = player.GetComponent<PlayerStats>();
        // Starting at 50 leaves room for a heal to show. With healEffect the player gains exactly
        // what was dealt.
        stats.currentHP = 50;
        GameObject target = Target(kind, tag, new Vector3(0, 0, 1.5f));
        float before = Hp(target);
        Weapon sword = player.GetComponent<PlayerCombat>().currentWeapon;
        sword.healEffect = heal;
        sword.GetComponent<BoxCollider>().enabled = true;
        Step();
        float dealt = before - Hp(target);
        Assert.InRange(dealt, min, max);
        Assert.Equal(50 + (heal ? dealt : 0), stats.currentHP);
        // The collider must stay on after a heal, and after a hit on nothing, as in the same-team
        // and Player-against-PvP rows.
        Assert.Equal(heal || max == 0, sword.weaponCollider.enabled);
    }

    [Fact]
    public void PlayerHitboxStunsPushesAndHurtsSpiderOnce()
    {
        GameObject spider = Spider(Vector3.zero);
        // One unit behind and half a unit up from the spider. A single step must stun it, make it
        // non-kinematic and give it velocity (0, -1, 2). Its 10 HP must fall to between -14 and
        // -10, and the hitbox must be destroyed.
        PlayerAttack hitbox = Hitbox<PlayerAttack>("PlayerAttack", new Vector3(0, 0.5f, -1));
        Step();
        Rigidbody body = spider.GetComponent<Rigidbody>();
        Assert.True(spider.GetComponent<SpiderReloaded>().isStunned);
        Assert.False(body.isKinematic);
        Assert.True(body.velocity == new Vector3(0, -1, 2));
        Assert.InRange(spider.GetComponent<EnemyHealth>().enemyHealth, -14, -10);
        Assert.True(hitbox == null);
    }

    [Theory]
    [InlineData("PvP1", "Player", "PvP2", 7, 1500, true)]
    [InlineData("PvP2", "Shield", "PvP3", 10, 0, false)]
    [InlineData("PvP4", "Spider", "Enemy", 5, 1, false)]
    [InlineData("PvP1", "Player", "PvP1", 0, 0, true)]
    [InlineData("EnemyAttack", "Player", "Player", 3.5, 1500, false)]
    [InlineData("BossAttack", "Shield", "Shield", 5, 0, false)]
    [InlineData("ZombieAttack", "Player", "PvP2", 21, 1500, false)]
    [InlineData("EnemyAttack", "Box", "Untagged", 0, 0, false)]
    public void HitboxHurtsAndKnocksBackItsTargets(string tag, string kind, string targetTag, float lost, float push, bool kept)
    {
        GameObject target = Target(kind, targetTag, Vector3.zero);
        float before = Hp(target);
        PlayerAttack hitbox = Hitbox<PlayerAttack>(tag, new Vector3(0, 0.5f, -0.5f));
        // Every row sets damage 10. The lost column shows what each tag and target actually take,
        // such as 7 against a rival player and 21 for a ZombieAttack.
        hitbox.attackDamage = 10;
        Step();
        Assert.Equal(before - lost, Hp(target), 3);
        // A target without a Rigidbody, such as the box, reads a push of 0.
        Assert.Equal(push, target.GetComponent<Rigidbody>()?.velocity.z ?? 0, 3);
        Assert.Equal(kept, hitbox != null);
    }

    [Theory]
    [InlineData(0, 10, 2)]
    [InlineData(50, 10, 6.5)]
    [InlineData(0, 30, 26.5)]
    public void BossHitLeavesAWeakPlayerAt2HPOnceTheBossIsDown(float bossHealth, float hp, float after)
    {
        // The boss body stands 10 away, outside the hitbox, and is linked only through bossObject.
        // Rows: boss down with the player at 10 gives 2, boss at 50 gives 6.5, boss down with the
        // player at 30 gives 26.5.
        GameObject boss = World.MutantBody(new Vector3(0, 0, 10));
        boss.GetComponent<EnemyHealth>().enemyHealth = bossHealth;
        PlayerStats stats = Player().GetComponent<PlayerStats>();
        stats.currentHP = hp;
        Hitbox<PlayerAttack>("BossAttack", new Vector3(0, 0.5f, -0.5f)).bossObject = boss;
        Step();
        Assert.Equal(after, stats.currentHP, 3);
    }

    [Fact]
    public void ArrowFliesIntoSpiderHurtsItAndIsGoneAFifthOfASecondLater()
    {
        EnemyHealth spider = Spider(new Vector3(0, 0, 3)).GetComponent<EnemyHealth>();
        RangerProjectile arrow = World.Projectile("PlayerAttack", new Vector3(0, 0.5f, 0), Quaternion.identity);
        arrow.projectileSpeed = 10;
        Host.Frames(6);
        // Six 1/60 s frames at 10 units per second carry the arrow 1 unit.
        Assert.Equal(1, arrow.transform.position.z, 3);
        Assert.True(Host.RunUntil(() => spider.enemyHealth < 10, 1));
        // The hit must take the spider from 10 to 6.
        Assert.Equal(6, spider.enemyHealth);
        Assert.NotNull(GameObject.Find("HitEffect(Clone)"));
        // The arrow must still exist 0.15 s after the hit and be gone 0.05 s later.
        Host.Run(0.15f);
        Assert.True(arrow != null);
        Host.Run(0.05f);
        Assert.True(arrow == null);
    }

    [Theory]
    [InlineData("EnemyAttack", "Player", "Player", 2.8, 0.17)]
    [InlineData("EnemyAttack", "Spider", "Enemy", 0, 0)]
    [InlineData("PvP1", "ShieldedPlayer", "PvP2", 2.8, 0)]
    [InlineData("PvP2", "Player", "PvP2", 0, 4)]
    [InlineData("Shield", "Shield", "Untagged", 4, 0)]
    [InlineData("PlayerAttack", "Box", "Wall", 0, 0)]
    public void ProjectileHurtsItsTargetsAndEnds(string tag, string kind, string targetTag, float lost, float life)
    {
        GameObject target = Target(kind, targetTag, Vector3.zero);
        float before = Hp(target);
        RangerProjectile projectile = World.Projectile(tag, new Vector3(0, 0.5f, -0.5f), Quaternion.identity);
        Step();
        Assert.Equal(before - lost, Hp(target), 3);
        // The attack sound is expected only when an EnemyAttack projectile strikes a Player.
        Assert.Equal(tag == "EnemyAttack" && targetTag == "Player", projectile.audioSource.played.Any(p => p.clip == projectile.attackSound));
        // Checking 0.02 s before and after brackets the projectile's life: 0.17 s against a
        // player, 4 s when it passes a same-team player, and 0 when it ends at once.
        Host.Run(life - 0.02f);
        Assert.Equal(life > 0, projectile != null);
        Host.Run(0.04f);
        Assert.True(projectile == null);
    }

    [Fact]
    public void DotZoneHurtsSpiderEachTimeItsTimerRunsOut()
    {
        GameObject spider = Spider(Vector3.zero);
        Hitbox<Attack_DOT>("PlayerAttack", Vector3.zero);
        // The zone takes 2 on each tick: 10 to 8 after 1.1 s, and to 6 after 2 s more.
        Host.Run(1.1f);
        Assert.Equal(8, spider.GetComponent<EnemyHealth>().enemyHealth);
        Host.Run(2);
        Assert.Equal(6, spider.GetComponent<EnemyHealth>().enemyHealth);
    }

    [Theory]
    [InlineData("PlayerAttack", "Mutant", "Enemy", 3.5f, 4)]
    [InlineData("PvP1", "Player", "PvP2", 0.5f, 1.4f)]
    [InlineData("PvP3", "Player", "PvP3", 6, 0)]
    public void DotZoneHurtsAndSlowsOnlyItsTargets(string tag, string kind, string targetTag, float speed, float lost)
    {
        GameObject target = Target(kind, targetTag, Vector3.zero);
        float before = Hp(target);
        Hitbox<Attack_DOT>(tag, Vector3.zero);
        // Over 2.1 s, a rival player loses 1.4 and is slowed to 0.5. A mutant loses 4 at speed
        // 3.5. A same-team player loses nothing and keeps speed 6.
        Host.Run(2.1f);
        Assert.Equal(before - lost, Hp(target), 3);
        // Speed is read from a PlayerController, or else from the target's NavMeshAgent.
        Assert.Equal(speed, target.GetComponent<PlayerController>()?.speed ?? target.GetComponent<NavMeshAgent>().speed);
    }

    [Theory]
    [InlineData("PvP1", "PvP2", 2.3f)]
    [InlineData("PvP2", "PvP2", 6)]
    [InlineData("Player", "PvP1", 6)]
    public void SlowAreaSlowsOnlyRivalTeams(string caster, string rival, float speed)
    {
        GameObject player = Player();
        player.tag = caster;
        // The caster's slow area is switched on. The other player, 2 units away, is slowed to 2.3
        // only when on a rival team; same-team and Player-tagged casters leave 6.
        player.GetComponent<PlayerCombat>().slowArea.enabled = true;
        GameObject other = Player(new Vector3(2, 0, 0));
        other.tag = rival;
        Step();
        Step();
        Assert.Equal(speed, other.GetComponent<PlayerController>().speed);
    }

    [Fact]
    public void ShieldsAndPushersKnockEnteringBodiesAway()
    {
        SummonerAI boss = World.Node("GOLEM", null, "Enemy").AddComponent<SummonerAI>();
        // SummonerAI is disabled, yet isAlarmed must still turn true through the contact of the
        // Shield child parented to it.
        boss.enabled = false;
        Hitbox<Shield>("Enemy", new Vector3(0, 0, 0.8f), boss.transform);
        Rigidbody pushedByBoss = Player().GetComponent<Rigidbody>();
        // The three setups stand 10 apart on x, so they do not touch one another. The player's
        // shield must push the spider toward +z and make it non-kinematic.
        World.ShieldObject("Shield", new Vector3(10, 1, 1), Player(new Vector3(10, 0, 0)).transform);
        Rigidbody spider = Spider(new Vector3(10, 0, 2)).GetComponent<Rigidbody>();
        Hitbox<PushingPlayer>("Untagged", new Vector3(20, 0, 0.8f));
        Rigidbody pushed = Player(new Vector3(20, 0, 0)).GetComponent<Rigidbody>();
        Step();
        Assert.True(boss.isAlarmed);
        Assert.True(pushedByBoss.velocity.z < 0);
        Assert.False(spider.isKinematic);
        Assert.True(spider.velocity.z > 0);
        Assert.True(pushed.velocity.z < 0);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ShieldBreaksAtZeroHealsUpToItsMaximumAndGoesWhenDefeated(bool online)
    {
        if (online)
        {
            // The online row makes us master of a room first, and the shield rules must hold
            // either way.
            Room();
        }
        ShieldStats shield = World.ShieldObject("Shield", Vector3.zero);
        ShieldStats broken = World.ShieldObject("Shield", new Vector3(5, 0, 0));
        // From 90, healing 30 gives 120; healing 50 more is capped at maxHP 150.
        shield.maxHP = 150;
        shield.currentHP = 90;
        shield.Heal(30);
        Assert.Equal(120, shield.currentHP);
        shield.Heal(50);
        Assert.Equal(150, shield.currentHP);
        // Damage of 100 brings the second shield to zero. After one step both it and the defeated
        // shield must be removed.
        broken.Damage(100);
        shield.Defeated();
        Step();
        Assert.True(broken == null);
        Assert.True(shield == null);
    }

    [Fact]
    public void SpawnedSpiderTakesAHitWithItsSoundNumberAndBar()
    {
        Room();
        GameObject spider = PhotonNetwork.InstantiateSceneObject(SpiderPath, Vector3.zero, Quaternion.identity, 0, SpiderData);
        EnemyHealth health = spider.GetComponent<EnemyHealth>();
        // The instantiation data sets health to 30, in place of the 10 an offline spider gets.
        Assert.Equal(30, health.enemyHealth);
        Hitbox<PlayerAttack>("PlayerAttack", new Vector3(0, 0.5f, -1));
        Step();
        float dealt = 30 - health.enemyHealth;
        TextMesh number = spider.GetComponentInChildren<TextMesh>();
        // The floating number shows the damage truncated to an int. The bar's fill must equal
        // health over the 30 maximum.
        Assert.Equal(((int)dealt).ToString(), number.text);
        Assert.Equal(health.enemyHealth / 30, health.healthBar.fillAmount, 4);
        Assert.True(spider.GetComponent<SpiderReloaded>().isAlerted);
        Assert.Equal("Spider damagedSound", spider.GetComponent<AudioSource>().played.Last().clip.name);
        Assert.True(number.transform.forward == camera.transform.forward);
        // The number must be gone after a second.
        Host.Run(1);
        Assert.True(number == null);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OnlyTheOwnerAppliesHitsAndOnlyTheMasterRemovesTheDefeated(bool master)
    {
        RemoteClient other = Room(master);
        // As master we own the scene spider; otherwise the other client instantiates and owns it.
        // Damage(5) must take 30 to 25 only on the owner.
        GameObject spider = master ? PhotonNetwork.InstantiateSceneObject(SpiderPath, Vector3.zero, Quaternion.identity, 0, SpiderData)
            : other.Instantiate(SpiderPath, Vector3.zero, Quaternion.identity, 0, SpiderData);
        EnemyHealth health = spider.GetComponent<EnemyHealth>();
        health.Damage(5);
        Assert.Equal(master ? 25 : 30, health.enemyHealth);
        // The owner's health travels on the send tick: ours to the other client, or theirs to our copy.
        other.SendStream(spider.GetComponent<PhotonView>(), 20f);
        Host.Run(0.2f);
        // As master, the other client must receive our 25 as the first value on the stream.
        // Otherwise our copy must take the owner's 20.
        Assert.Equal(master ? 25f : 20f, master ? other.ReceivedStream(spider.GetComponent<PhotonView>())[0] : health.enemyHealth);
        health.Defeated();
        Step();
        // Only the master must remove the defeated spider.
        Assert.Equal(master, spider == null);
    }

    [Fact]
    public void EnemyHealthIs10OfflineOr275OnAMutantHealsUpToItAndHidesItsBarAtZero()
    {
        EnemyHealth spider = Spider(Vector3.zero).GetComponent<EnemyHealth>();
        EnemyHealth mutant = Target("Mutant", "Enemy", new Vector3(5, 0, 0)).GetComponent<EnemyHealth>();
        Assert.Equal(10, spider.enemyHealth);
        Assert.Equal(275, mutant.enemyHealth);
        // Healing stops at each one's maximum: 95 on a full spider leaves 10, and 10 on the mutant
        // at 250 gives 260.
        spider.Heal(95);
        mutant.enemyHealth = 250;
        mutant.Heal(10);
        Assert.Equal((10f, 260f), (spider.enemyHealth, mutant.enemyHealth));
        mutant.Heal(20);
        Assert.Equal(275, mutant.enemyHealth);
        spider.Damage(100);
        // After the spider is brought below zero, a step must hide its health bar.
        Step();
        Assert.False(spider.barPrefab.activeSelf);
    }

    [Fact]
    public void AvatarsGetANicknameStackPortraitsByActorAndTheOwnersClickShoots()
    {
        World.AvatarPrefab();
        RemoteClient other = Room();
        // Ours is at the origin and theirs 5 ahead on z.
        AvatarSetup mine = PhotonNetwork.Instantiate("Prefabs/Player_Prefab/Avatar", Vector3.zero, Quaternion.identity).GetComponent<AvatarSetup>();
        AvatarSetup theirs = other.Instantiate("Prefabs/Player_Prefab/Avatar", new Vector3(0, 0, 5), Quaternion.identity).GetComponent<AvatarSetup>();
        Step();
        Assert.Matches("^Player[0-9]{1,2}$", PhotonNetwork.NickName);
        Assert.Equal(PhotonNetwork.NickName, mine.NickNameHolderTag.text);
        // The two portraits are stacked, ours at 900 and theirs 150 lower.
        Assert.Equal(900, mine.Portrait.rectTransform.position.y);
        Assert.Equal(750, theirs.Portrait.rectTransform.position.y);
        // Holding the mouse button must make only our avatar shoot, taking theirs from 100 to 90
        // and leaving ours untouched.
        Host.SetMouseButton(0, true);
        Step();
        Assert.Equal(90, theirs.playerHealth);
        Assert.Equal(100, mine.playerHealth);
        // Their client's RPCs, as they arrive here: their name, and their frames without and with a click.
        PhotonView theirView = theirs.GetComponent<PhotonView>();
        // Their buffered name RPC must change only their tag; our tag and PhotonNetwork.NickName
        // keep our own name.
        theirView.RPC("RPC_UpdateNickname", RpcTarget.AllBuffered, "Player100");
        Assert.Equal(("Player100", mine.NickNameHolderTag.text), (theirs.NickNameHolderTag.text, PhotonNetwork.NickName));
        // Turned 180 degrees, their avatar faces ours. Their shooting RPC must hit ours only when
        // it carries a click.
        theirs.transform.rotation = Quaternion.Euler(0, 180, 0);
        theirView.RPC("RPC_shooting", RpcTarget.All, false);
        Assert.Equal(100, mine.playerHealth);
        theirView.RPC("RPC_shooting", RpcTarget.All, true);
        Assert.Equal(90, mine.playerHealth);
    }

    [Fact]
    public void NickNameTagTextWinsOverTheRandomNickname()
    {
        AvatarSetup avatar = Object.Instantiate(World.AvatarPrefab()).GetComponent<AvatarSetup>();
        // With text put in NickNameTag before the step, that text must become the nickname, while
        // the holder tag still shows a generated "Player" name.
        avatar.NickNameTag.text = "Hero";
        Step();
        Assert.Equal("Hero", PhotonNetwork.NickName);
        Assert.StartsWith("Player", avatar.NickNameHolderTag.text);
    }
}
