/*
 * Drives a held weapon's combat. On start it finds the owning character's controller, animator and
 * audio manager, and puts the weapon's own avatar and animator controller on that animator. When
 * its trigger touches another collider, the root object's tag decides the team. A team-tagged
 * wielder that hits a rival team tag or Enemy runs the shared team damage logic, while a wielder
 * without a team tag only hurts Enemy objects. A hit deals random damage, may heal the wielder,
 * spawns a short-lived effect and can turn the collider off.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
public class Weapon : MonoBehaviour
{
    public enum WeaponType
    {
        sword,
        staff,
        bow
    }
    public WeaponType weaponType;
    public BoxCollider weaponCollider;
    public Rigidbody weaponBody;
    public GameObject weaponHitEffect;
    public GameObject weaponTrail;
    public Mesh weaponMesh;
    public Material characterMaterial;
    public Transform weaponGrip;
    public float weaponCooldown;
    public float weaponDamage;
    public bool healEffect;
    public Ability[] weaponAbilities;
    public SkinnedMeshRenderer playerMesh;
    PlayerController playerReference;
    AudioManager audioReference;
    public Animator animReference;
    public RuntimeAnimatorController weaponAnimations;
    public Avatar weaponAvatar;
    public GameObject weaponModels;
    void Start()
    {
        // GetComponentInParent also searches this object itself, so the weapon must sit inside the
        // character's hierarchy for these lookups to find anything; InitWeapon and OnTriggerEnter
        // use the cached animator and collider.
        playerReference = GetComponentInParent<PlayerController>();
        animReference = GetComponentInParent<Animator>();
        audioReference = FindObjectOfType<AudioManager>();
        weaponBody = GetComponent<Rigidbody>();
        weaponCollider = GetComponent<BoxCollider>();
        // All three weapon types apply the same avatar and controller; default only catches a
        // value outside the three enum members.
        switch (weaponType)
        {
            default:
                break;
            case WeaponType.sword:
                animReference.avatar = weaponAvatar;
                animReference.runtimeAnimatorController = weaponAnimations;
                break;
            case WeaponType.bow:
                animReference.avatar = weaponAvatar;
                animReference.runtimeAnimatorController = weaponAnimations;
                break;
            case WeaponType.staff:
                animReference.avatar = weaponAvatar;
                animReference.runtimeAnimatorController = weaponAnimations;
                break;
        }


    }
    public void InitWeapon()
    {
        // Reapplies the weapon's avatar and controller; before Start runs, animReference is
        // whatever the Inspector set.
        Debug.Log(animReference);
        animReference.avatar = weaponAvatar;
        animReference.runtimeAnimatorController = weaponAnimations;
    }
    void OnTriggerEnter(Collider other)
    {
        // The wielder's team comes from its root object's tag, and each branch accepts the other
        // three team tags plus Enemy, so a hit on a same-team collider does nothing.
        if (gameObject.transform.root.tag == "PvP1") //队伍一对其他队伍伤害逻辑
        {
            if (other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP3" || other.gameObject.tag == "PvP4" || other.gameObject.tag == "Enemy")
            {
                Debug.Log("PVP DAMAGE HAPPENED");
                PvPBasicLogic(other);
            }
        }
        else if (gameObject.transform.root.tag == "PvP2") //队伍二对其他队伍伤害逻辑
        {
            if (other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP3" || other.gameObject.tag == "PvP4" || other.gameObject.tag == "Enemy")
            {
                Debug.Log("PVP DAMAGE HAPPENED");
                PvPBasicLogic(other);
            }
        }
        else if (gameObject.transform.root.tag == "PvP3") //队伍三对其他队伍伤害逻辑
        {
            if (other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP4" || other.gameObject.tag == "Enemy")
            {
                PvPBasicLogic(other);
            }
        }
        else if (gameObject.transform.root.tag == "PvP4") //队伍四对其他队伍伤害逻辑
        {
            if (other.gameObject.tag == "PvP1" || other.gameObject.tag == "PvP2" || other.gameObject.tag == "PvP3" || other.gameObject.tag == "Enemy")
            {
                PvPBasicLogic(other);
            }
        }
        else if (other.gameObject.tag == "Enemy") //AI伤害逻辑
        {
            // Reached only when the root has none of the four team tags; a team-tagged wielder's
            // hits on Enemy go through PvPBasicLogic instead.
            if (healEffect) //attack that heals player on hit
            {
                // Integer Random.Range excludes its upper bound, so damage is 10 to 19 and the
                // same amount is healed; this branch leaves the collider enabled.
                float _damage = Random.Range(10, 20);
                other.gameObject.GetComponent<IDamageable>().Damage(_damage);
                GetComponentInParent<PlayerStats>().Heal(_damage);
                // The spawned hit effect is destroyed one second after it appears.
                Destroy(Instantiate(weaponHitEffect, other.transform.position, other.transform.rotation), 1f);
            }
            else
            {
                other.gameObject.GetComponent<IDamageable>().Damage(Random.Range(6, 10));
                Destroy(Instantiate(weaponHitEffect, other.transform.position, other.transform.rotation), 1f);
                // Turning the collider off makes one swing land once, until something enables it
                // again.
                weaponCollider.enabled = false;
            }
        }
    }
    private void PvPBasicLogic(Collider other)
    {
        if (healEffect) //attack that heals player on hit
        {
            // Damage is 6 to 11, and the heal happens even when the target has no IDamageable, so
            // touching any rival-tagged collider heals the wielder.
            float _damage = Random.Range(6, 12);
            if (other.gameObject.GetComponent<IDamageable>() != null) //判断是否pvp攻击属性
            {
                other.gameObject.GetComponent<IDamageable>().Damage(_damage);
            }
            GetComponentInParent<PlayerStats>().Heal(_damage);
            Destroy(Instantiate(weaponHitEffect, other.transform.position, other.transform.rotation), 1f);

        }
        else
        {
            if (other.gameObject.GetComponent<IDamageable>() != null) //判断是否pvp攻击属性
            {
                // Deals 1 to 5, less than the 6 to 9 that a wielder without a team tag deals to
                // Enemy.
                other.gameObject.GetComponent<IDamageable>().Damage(Random.Range(1, 6));
            }
            Destroy(Instantiate(weaponHitEffect, other.transform.position, other.transform.rotation), 1f);
            weaponCollider.enabled = false;
        }
    }

    //战斗外的材质变回普通，视觉效果
    public void resetShader()
    {
        // The new Material is a copy of characterMaterial, so later edits to the mesh's material
        // leave the shared asset unchanged; the copy it replaces is destroyed.
        Destroy(playerMesh.material);
        playerMesh.material = new Material(characterMaterial);
    }
}
