// The game's goblin archer and troll (Prefabs/Enemy_Prefabs/GOBLIN and TrollGiant, next to the SPIDER
// of World.cs), the knife the goblin throws, and the spawners the scenes place, built in code as
// Unity would load them (inspector values, blank placeholders for art and sound).
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class World
{
    /// <summary>Registers the goblin archer, its knife and the troll as prefabs the spawners load.</summary>
    public static void Enemies()
    {
        GameObject hit = (GameObject)Resources.Load("Prefabs/Effects/HitEffect");
        GoblinPrefab(hit);
        TrollPrefab(hit);
    }

    /// <summary>An enemy's root (World.Bosses) with the hidden healing orb and the dissolve child.</summary>
    static GameObject EnemyBody(string name, float stoppingDistance, Vector3 size, out GameObject orb, out GameObject dissolve)
    {
        GameObject enemy = EnemyBody(name, size, false, stoppingDistance);
        orb = Node("HealingOrb", enemy.transform);
        Box(orb, Vector3.one, true);
        orb.AddComponent<HealingOrb>();
        dissolve = Node("Dissolve", enemy.transform);
        return enemy;
    }

    /// <summary>Prefabs/Enemy_Prefabs/GOBLIN: an archer that keeps its distance and throws knives.</summary>
    static GameObject GoblinPrefab(GameObject hit)
    {
        GameObject impact = Effect("Prefabs/Effects/KnifeImpact");
        GameObject knife = Host.Prefab("Prefabs/Enemy_Prefabs/GoblinKnife", () =>
        {
            GameObject projectile = Node("GoblinKnife");
            Box(projectile, new Vector3(0.2f, 0.2f, 0.6f), true);
            RangerProjectile script = projectile.AddComponent<RangerProjectile>();
            script.audioSource = projectile.AddComponent<AudioSource>();
            script.attackSound = Asset<AudioClip>("KnifeHit");
            script.weaponHitEffect = hit;
            script.projectileObjectHit = impact;
            return projectile;
        });
        return Host.Prefab("Prefabs/Enemy_Prefabs/GOBLIN", () =>
        {
            GameObject goblin = EnemyBody("GOBLIN", 7, new Vector3(1, 2, 1), out GameObject orb, out GameObject dissolve);
            dissolve.AddComponent<GoblinDissolve>();
            GoblinAI ai = goblin.AddComponent<GoblinAI>();
            ai.goblinNavMesh = goblin.GetComponent<NavMeshAgent>();
            ai.goblinBody = goblin.GetComponent<Rigidbody>();
            ai.PV = goblin.GetComponent<PhotonView>();
            ai.goblinAnimation = goblin.GetComponent<Animator>();
            ai.goblinSFX = goblin.GetComponent<AudioSource>();
            ai.backCollider = Box(Node("Back", goblin.transform), new Vector3(1, 1, 0.6f), true, new Vector3(0, 0.5f, -0.8f));
            ai.bullet = knife.GetComponent<RangerProjectile>();
            ai.healingOrb = orb;
            ai.defaultAggroRadius = 10;
            ai.maxAngle = 60;
            ai.attackDamage = 5;
            foreach (string clip in new[] { "alarmedSound", "walkingSound", "attackSound", "hurtSound", "dyingSound" })
            {
                Set(ai, clip, Asset<AudioClip>("Goblin " + clip));
            }
            return goblin;
        });
    }

    /// <summary>Prefabs/Enemy_Prefabs/TrollGiant: a giant that walks up to arena fighters and bites.</summary>
    static GameObject TrollPrefab(GameObject hit)
    {
        return Host.Prefab("Prefabs/Enemy_Prefabs/TrollGiant", () =>
        {
            GameObject troll = EnemyBody("TrollGiant", 1.5f, new Vector3(2, 3, 2), out GameObject orb, out GameObject dissolve);
            dissolve.AddComponent<SpiderDissolve>();
            TrollGiant ai = troll.AddComponent<TrollGiant>();
            ai.trollBody = troll.GetComponent<Rigidbody>();
            ai.weaponHitEffect = hit;
            ai.healingOrb = orb;
            ai.handCollider = Box(Node("Hand", troll.transform), new Vector3(1.5f, 1.5f, 2), true, new Vector3(0, 1, 1.5f));
            ai.defaultAggroRadius = 10;
            ai.biteDamage = 12;
            foreach (string clip in new[] { "alarmedSound", "walkingSound", "biteSound", "hurtSound", "dyingSound", "damagedSound" })
            {
                Set(ai, clip, Asset<AudioClip>("Troll " + clip));
            }
            return troll;
        });
    }

    /// <summary>A MonsterSpawner as the scenes place one: named, observed by its view, with the stats it hands on.</summary>
    public static MonsterSpawner MonsterSpawnerNode(string name, MonsterSpawner.Monsters type, Vector3 position)
    {
        GameObject node = Node(name);
        node.transform.position = position;
        MonsterSpawner spawner = node.AddComponent<MonsterSpawner>();
        node.AddComponent<PhotonView>();
        spawner.monsterType = type;
        spawner.enemyHealth = 30;
        spawner.enemyDamage = 6;
        spawner.aggroRadius = 10;
        spawner.fovAngle = 60;
        spawner.respawnTimeStart = 10;
        return spawner;
    }

    /// <summary>An EnemySpawner whose spawnee is the SPIDER prefab, loaded like a scene.</summary>
    public static EnemySpawner EnemySpawnerNode(Vector3 position, float spawnTime, float spawnDelay)
    {
        EnemySpawner spawner = null;
        Host.Build(() =>
        {
            GameObject node = Node("EnemySpawner");
            node.transform.position = position;
            spawner = node.AddComponent<EnemySpawner>();
            spawner.spawnee = (GameObject)Resources.Load("Prefabs/Enemy_Prefabs/SPIDER");
            spawner.spawnTime = spawnTime;
            spawner.spawnDelay = spawnDelay;
        });
        return spawner;
    }
}
