// Combat pieces the tests reuse, built as the game's assets hold them: a player's shield, a
// Mutant's body, a ranger projectile and the networked avatar with its party portrait and hitscan.
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class World
{
    /// <summary>A shield with 100 HP: a trigger box with its Shield push and ShieldStats, awake once built.</summary>
    public static ShieldStats ShieldObject(string tag, Vector3 position, Transform parent = null)
    {
        GameObject shield = Node("Shield", parent, tag);
        shield.SetActive(false);
        shield.transform.position = position;
        Box(shield, new Vector3(2, 2, 2), true);
        shield.AddComponent<PhotonView>();
        shield.AddComponent<AudioSource>();
        shield.AddComponent<Shield>();
        ShieldStats stats = shield.AddComponent<ShieldStats>();
        stats.maxHP = 100;
        stats.healingParticles = (GameObject)Resources.Load("Prefabs/Effects/HealingParticles");
        stats.healingSFX = Asset<AudioClip>("HealingSFX");
        shield.SetActive(true);
        return stats;
    }

    /// <summary>A Mutant boss's body with its AI switched off (its Start needs the arena's spawn data).</summary>
    public static GameObject MutantBody(Vector3 position)
    {
        GameObject mutant = Node("MUTANT", null, "Enemy");
        mutant.SetActive(false);
        mutant.transform.position = position;
        Box(mutant, new Vector3(2, 2, 2), false);
        mutant.AddComponent<NavMeshAgent>();
        Mutant ai = mutant.AddComponent<Mutant>();
        ai.enabled = false;
        ai.tackleDamage = 20;
        ai.mutantSFX = mutant.AddComponent<AudioSource>();
        ai.DamagedAudio = Asset<AudioClip>("Mutant DamagedAudio");
        ai.weaponHitEffect = (GameObject)Resources.Load("Prefabs/Effects/HitEffect");
        ai.ChargeCollider = Box(Node("Charge", mutant.transform), new Vector3(2, 2, 1), true, new Vector3(0, 1, 1.5f));
        ai.ChargeCollider.enabled = false;
        EnemyHealth health = mutant.AddComponent<EnemyHealth>();
        health.PV = mutant.AddComponent<PhotonView>();
        health.barPrefab = UiNode("HealthBar", mutant.transform);
        health.healthBar = UiNode("Fill", health.barPrefab.transform).AddComponent<Image>();
        mutant.SetActive(true);
        return mutant;
    }

    /// <summary>A ranger projectile (an arrow or a goblin's bullet) with the given tag, not yet moving.</summary>
    public static RangerProjectile Projectile(string tag, Vector3 position, Quaternion rotation)
    {
        GameObject arrow = Node("Projectile", null, tag);
        arrow.SetActive(false);
        arrow.transform.position = position;
        arrow.transform.rotation = rotation;
        Box(arrow, new Vector3(0.2f, 0.2f, 1), true);
        arrow.AddComponent<Rigidbody>().isKinematic = true;
        arrow.AddComponent<AudioSource>();
        RangerProjectile projectile = arrow.AddComponent<RangerProjectile>();
        projectile.attackDamage = 4;
        projectile.weaponHitEffect = (GameObject)Resources.Load("Prefabs/Effects/HitEffect");
        projectile.projectileObjectHit = Effect("Prefabs/Effects/ProjectileHit");
        projectile.attackSound = Asset<AudioClip>("ArrowHit");
        arrow.SetActive(true);
        return projectile;
    }

    /// <summary>Prefabs/Player_Prefab/Avatar (no script loads it by path): tagged Avatar, nickname tags, a party portrait, a ray origin.</summary>
    public static GameObject AvatarPrefab() => Host.Prefab("Prefabs/Player_Prefab/Avatar", () =>
    {
        GameObject avatar = Node("Avatar", null, "Avatar");
        avatar.AddComponent<PhotonView>();
        Box(avatar, new Vector3(1, 2, 1), false, new Vector3(0, 1, 0));
        GameObject canvas = UiNode("Canvas", avatar.transform);
        canvas.AddComponent<Canvas>();
        AvatarSetup setup = avatar.AddComponent<AvatarSetup>();
        setup.NickNameHolderTag = Label("NickNameHolder", canvas.transform);
        setup.NickNameTag = Label("NickName", canvas.transform);
        setup.Portrait = UiNode("Portrait", canvas.transform).AddComponent<Image>();
        setup.Portrait.rectTransform.localPosition = new Vector3(100, 900, 0);
        setup.playerHealth = 100;
        setup.playerDamage = 10;
        GameObject origin = Node("RayOrigin", avatar.transform);
        origin.transform.localPosition = new Vector3(0, 1, 0);
        avatar.AddComponent<AvatarCombat>().rayOrigin = origin.transform;
        return avatar;
    });
}
