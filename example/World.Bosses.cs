// The bosses' and special enemies' prefabs, built as the game's assets are: the suicide zombie
// (Prefabs/Enemy_Prefabs/ZombieEnemy), the mutant boss (Prefabs/Enemy_Prefabs/MUTANT) and the golem
// summoner, each with its agent, body, animator, sound, health, own collider, the hit colliders its
// script names, its effects and its attack volumes (PlayerAttack hitboxes).
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class World
{
    /// <summary>Registers the zombie, mutant and summoner prefabs with their effects and attack volumes.</summary>
    public static void Bosses()
    {
        GameObject particles = Effect("Prefabs/Effects/GroundParticle");
        ZombiePrefab();
        MutantPrefab(particles);
        SummonerPrefab(particles);
    }

    /// <summary>A bare arena for the bosses: the main camera as the town has it, and the quest manager.</summary>
    public static void BossArena()
    {
        MainCamera();
        Node("QuestManager").AddComponent<QuestManager>();
    }

    /// <summary>Places the summoner prefab in the scene with its move spots, as a scene would hold it.</summary>
    public static GameObject Summoner(Vector3 position, params Vector3[] spots)
    {
        GameObject summoner = null;
        Host.Build(() =>
        {
            summoner = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Enemy_Prefabs/Summoner"), position, Quaternion.identity);
            SummonerAI ai = summoner.GetComponent<SummonerAI>();
            ai.moveSpots = new Transform[spots.Length];
            for (int i = 0; i < spots.Length; i++)
            {
                ai.moveSpots[i] = Node("MoveSpot" + (i + 1)).transform;
                ai.moveSpots[i].position = spots[i];
            }
        });
        return summoner;
    }

    /// <summary>An enemy's root: tag Enemy, view, agent, kinematic body, animator, sound, own box and health with its bar.</summary>
    static GameObject EnemyBody(string name, Vector3 size, bool trigger, float stoppingDistance)
    {
        GameObject enemy = Node(name, null, "Enemy");
        PhotonView view = enemy.AddComponent<PhotonView>();
        enemy.AddComponent<NavMeshAgent>().stoppingDistance = stoppingDistance;
        enemy.AddComponent<Rigidbody>().isKinematic = true;
        enemy.AddComponent<Animator>();
        enemy.AddComponent<AudioSource>();
        Box(enemy, size, trigger, new Vector3(0, size.y / 2, 0));
        EnemyHealth health = enemy.AddComponent<EnemyHealth>();
        health.PV = view;
        health.floatingText = (GameObject)Resources.Load("Prefabs/Effects/FloatingText");
        health.barPrefab = UiNode("HealthBar", enemy.transform);
        health.healthBar = UiNode("Fill", health.barPrefab.transform).AddComponent<Image>();
        return enemy;
    }

    /// <summary>A hitbox prefab: a trigger box with PlayerAttack, tagged for the side it hurts.</summary>
    static GameObject AttackVolume(string path, string tag, GameObject boss = null) => Host.Prefab(path, () =>
    {
        GameObject volume = Node(System.IO.Path.GetFileName(path), null, tag);
        Box(volume, Vector3.one, true);
        volume.AddComponent<PlayerAttack>().bossObject = boss;
        return volume;
    });

    static void Sounds(object script, string owner, params string[] clips)
    {
        foreach (string clip in clips)
        {
            Set(script, clip, Asset<AudioClip>(owner + " " + clip));
        }
    }

    /// <summary>Prefabs/Enemy_Prefabs/ZombieEnemy: its own trigger box catches a target staying close, which arms the blast collider.</summary>
    static GameObject ZombiePrefab()
    {
        GameObject charge = Effect("Prefabs/Effects/ZombieCharge");
        GameObject blast = Effect("Prefabs/Effects/ZombieExplosion");
        GameObject damage = AttackVolume("Prefabs/Effects/ZombieExplosionDamage", "ZombieAttack");
        return Host.Prefab("Prefabs/Enemy_Prefabs/ZombieEnemy", () =>
        {
            GameObject zombie = EnemyBody("ZombieEnemy", new Vector3(1.5f, 2, 1.5f), true, 1);
            SuicideZombie ai = zombie.AddComponent<SuicideZombie>();
            ai.zombieBody = zombie.GetComponent<Rigidbody>();
            ai.explosionCollider = Box(Node("Explosion", zombie.transform), new Vector3(4, 2, 4), true, new Vector3(0, 1, 0));
            ai.explosionDamage = damage;
            ai.chargingParticle = charge;
            ai.explosionParticle = blast;
            ai.weaponHitEffect = (GameObject)Resources.Load("Prefabs/Effects/HitEffect");
            ai.biteDamage = 30;
            ai.defaultAggroRadius = 10;
            GameObject orb = Node("HealingOrb", zombie.transform);
            Box(orb, Vector3.one, true);
            orb.AddComponent<HealingOrb>();
            ai.healingOrb = orb;
            Node("Dissolve", zombie.transform).AddComponent<SpiderDissolve>();
            Sounds(ai, "Zombie", "alarmedSound", "walkingSound", "screamSound", "hurtSound", "explosionSound", "dyingSound", "damagedSound", "deathSound");
            return zombie;
        });
    }

    /// <summary>Prefabs/Enemy_Prefabs/MUTANT: the boss with its arm, charge and ground hit colliders and its BossAttack ground slam.</summary>
    static GameObject MutantPrefab(GameObject particles)
    {
        return Host.Prefab("Prefabs/Enemy_Prefabs/MUTANT", () =>
        {
            GameObject mutant = EnemyBody("MUTANT", new Vector3(2, 3, 2), false, 0);
            mutant.GetComponent<NavMeshAgent>().speed = 3;
            mutant.GetComponent<EnemyHealth>().enemyHealth = 275;
            Mutant ai = mutant.AddComponent<Mutant>();
            ai.weaponHitEffect = (GameObject)Resources.Load("Prefabs/Effects/HitEffect");
            ai.leftArmCollider = Box(Node("LeftArm", mutant.transform), new Vector3(1.5f, 1.5f, 1.5f), true, new Vector3(0, 1.5f, 1.5f));
            ai.ChargeCollider = Box(Node("Charge", mutant.transform), new Vector3(2, 2, 1.5f), true, new Vector3(0, 1.5f, 1.5f));
            ai.groundCollider = Box(Node("Ground", mutant.transform), new Vector3(4, 1, 4), true, new Vector3(0, 0.5f, 0));
            ai.groundMiddleCollider = Box(Node("GroundMiddle", mutant.transform), new Vector3(2, 1, 2), true, new Vector3(0, 0.5f, 2));
            // Off in the prefab as well: a boss spawned beside a player gets trigger contacts
            // before its Start, and an open charge collider would then call MovementFunction
            // before Start has found the agent.
            foreach (BoxCollider hitBox in new[] { ai.leftArmCollider, ai.ChargeCollider, ai.groundCollider, ai.groundMiddleCollider })
            {
                hitBox.enabled = false;
            }
            ai.mutantCollider = Box(Node("Body", mutant.transform), new Vector3(1.8f, 2.8f, 1.8f), false, new Vector3(0, 1.4f, 0));
            // The slam's bossObject is this prefab: its tackleDamage and health are what a slam reads.
            ai.groundSlam = AttackVolume("Prefabs/Effects/BossGroundSlam", "BossAttack", mutant);
            ai.groundParticle = particles;
            ai.meleeDamage = 20;
            ai.jumpDamage = 25;
            ai.tackleDamage = 20;
            ai.smashDamage = 30;
            Node("Dissolve", mutant.transform).AddComponent<BossDissolve>();
            Sounds(ai, "Mutant", "HeavySteps", "SmashGroundAudio", "MeleeAttackAudio", "HeavyRunAudio", "MonsterGrowlAudio",
                "DeathScream", "MonsterLaughAudio", "HitWallAudio", "ChargeHitAudio", "DamagedAudio");
            return mutant;
        });
    }

    /// <summary>
    /// The golem summoner: idle until a player enters its Shield (untagged, so that a Player
    /// alarms it); its ground slam is an EnemyAttack volume. No script loads it: a scene places it
    /// with its move spots (Summoner).
    /// </summary>
    static GameObject SummonerPrefab(GameObject particles)
    {
        GameObject slam = AttackVolume("Prefabs/Effects/GolemGroundSlam", "EnemyAttack");
        return Host.Prefab("Prefabs/Enemy_Prefabs/Summoner", () =>
        {
            GameObject golem = EnemyBody("Summoner", new Vector3(2, 3, 2), false, 0);
            GameObject shield = Node("Shield", golem.transform);
            Box(shield, new Vector3(6, 2, 6), true, new Vector3(0, 1, 0));
            shield.AddComponent<Shield>();
            SummonerAI ai = golem.AddComponent<SummonerAI>();
            ai.summonerNavMesh = golem.GetComponent<NavMeshAgent>();
            ai.summonerAnimation = golem.GetComponent<Animator>();
            ai.PV = golem.GetComponent<PhotonView>();
            ai.groundSlam = slam;
            ai.groundParticle = particles;
            ai.summonerHealth = 200;
            golem.GetComponent<EnemyHealth>().enemyHealth = 200;
            ai.meleeDamage = 15;
            ai.speed = 3.5f;
            return golem;
        });
    }
}
