/*
 * Health and stat holder for a shield object, with the same fields as PlayerStats but local damage
 * handling. Damage and Heal change only this client's copy, and OnPhotonSerializeView sends the
 * owner's currentHP to the others. Each copy destroys itself once its own HP reaches zero, and
 * Defeated removes the shield on every client. PvPArena skips colliders carrying this component.
 */
using System;
using UnityEngine;
using Photon.Pun;



public class ShieldStats : MonoBehaviourPunCallbacks, IDamageable, IPunObservable
{
    [HeaderAttribute("Components")]
    public PhotonView PV;
    public PlayerCombat CurrentWeapon;
    public AudioSource audioSource;
    public AudioClip healingSFX;


    [HeaderAttribute("PlayerBasicInfo")]
    public string nickName;
    public int currentLevel;
    public int currentXP;

    [HeaderAttribute("HP/MANA")]
    public float maxHP;
    public float currentHP;
    public float maxMana;
    public float currentMana;

    [HeaderAttribute("Stats")]
    public int strength;
    public int endurance;
    public int agility;
    public int wisdown;
    public int intelligence;

    [HeaderAttribute("Combat")]
    public int baseDamage;
    public float attackSpeed;
    public float movementSpeed;
    public int Defense;


    [HeaderAttribute("Skills")]
    public int statPoints;
    public int skillPoints;

    [HeaderAttribute("Active_Class")]
    public Classes Current_Class;
    public String ActiveWeapon;

    [HeaderAttribute("Healing Particles")]
    public GameObject healingParticles;



    public enum Classes
    {
        Warrior,
        Mage,
        Rogue,
    }

    private void Awake()
    {
        // Same wake-up as PlayerStats: weapon data from PlayerCombat when present, and HP and mana
        // filled to their maximums.
        if (GetComponent<PlayerCombat>() != null)
        {
            CurrentWeapon = GetComponent<PlayerCombat>();
            ActiveWeapon = CurrentWeapon.currentWeapon.ToString();
            baseDamage = (int)CurrentWeapon.currentWeapon.weaponDamage;

        }


        if (gameObject.GetComponent<PhotonView>() != null)
        {
            PV = gameObject.GetComponent<PhotonView>();
        }

        if (GetComponent<AudioSource>() != null)
        {
            audioSource = GetComponent<AudioSource>();

        }

        currentHP = maxHP;
        currentMana = maxMana;
    }

    private void Start()
    {
        if (GetComponent<AudioSource>() != null)
        {
            audioSource = GetComponent<AudioSource>();
        }

    }



    /// <summary>
    /// There is no ownership check or RPC, unlike PlayerStats.Damage; the change spreads to other
    /// copies only through serialization from the owner.
    /// </summary>
    public void Damage(float damage)
    {
        currentHP -= damage;

    }

    public void Update()
    {
        // Checked every frame on every copy, so a copy whose HP reaches zero destroys itself
        // without waiting for Defeated.
        if (currentHP <= 0f)
        {
            Destroy(gameObject);
        }
    }

    public void Heal(float HealAmt)
    {
        GameObject healClone = Instantiate(healingParticles, transform.position, transform.rotation);
        healClone.transform.parent = transform;
        audioSource.PlayOneShot(healingSFX, 1f);
        Destroy(healClone, 2);
        // Capped at maxHP as in PlayerStats; the heal particles last 2 seconds.
        if (currentHP + HealAmt >= maxHP)
        {
            currentHP = maxHP;
        }
        else
        {
            currentHP += HealAmt;
        }
    }

    public void Defeated()
    {
        if (PhotonNetwork.IsConnected)
        {
            // AllBuffered keeps the call for players who join later, so they also remove the
            // shield; offline the shield is destroyed directly.
            PV.RPC("MonsterDie", RpcTarget.AllBuffered);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    [PunRPC]
    private void MonsterDie()
    {
        Destroy(gameObject);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(currentHP);




        }
        else
        {
            currentHP = (float)stream.ReceiveNext();

        }
    }
}
