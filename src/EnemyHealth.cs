/*
 * Holds an enemy's health and keeps it consistent across Photon clients. The owner turns a hit
 * into an RPC that every client applies: each one deducts health, plays the matching enemy's hurt
 * sound, spawns a floating number and updates the bar, while OnPhotonSerializeView streams the
 * owner's value to the rest. Defeated lets only the master client destroy the networked object.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;

public class EnemyHealth : MonoBehaviourPunCallbacks, IDamageable, IPunObservable
{
    #region

    int sizeFloating = 10;
    public GameObject floatingText;

    public PhotonView PV;
    public Rigidbody rigidbodyX;
    public float enemyHealth;
    public GameObject barPrefab;
    public Image healthBar;
    /// <summary>
    /// Starting health, kept as the bar's full value.
    /// </summary>
    private float healthBarHP;
    #endregion
    void Awake()
    {
        if (PhotonNetwork.IsConnected)
        {
            if (this.gameObject.GetComponent<PhotonView>() == null)
            {
                return;
            }
            PV = GetComponent<PhotonView>();
            rigidbodyX = GetComponent<Rigidbody>();
    

            // Index 0 of the instantiation data is the starting health; offline it defaults to 10,
            // and a Mutant gets 275 either way.
            object[] myCustomInitData = PV.InstantiationData;

            if (myCustomInitData != null)
            {
                enemyHealth = (float)myCustomInitData[0];
            }
        }

        else
        {
            enemyHealth = 10;
        }

        if (GetComponent<Mutant>() != null)
        {
            enemyHealth = 275f;
        }

        healthBarHP = enemyHealth;
    }

    void Update()
    {
        if (enemyHealth <= 0 && barPrefab != null)
        {
            barPrefab.SetActive(false);
        }
    }

    public void Damage(float damage)
    {
        // Calls on a client that doesn't own the view are dropped, so only the owner's hit is
        // broadcast, once, to all clients including itself.
        if (PV.IsMine)
        {
            PV.RPC("Damage_RPC", RpcTarget.All, damage);
        }
    }

    [PunRPC]
    public void Damage_RPC(float damage)
    {

        // Each enemy type present plays its own hurt sound before health drops, and all but
        // SuicideZombie are alerted.
        if (GetComponent<SpiderReloaded>() != null)
        {

            GetComponent<SpiderReloaded>().SpiderDamagedSound();
            GetComponent<SpiderReloaded>().isAlerted = true;
        }

        if (GetComponent<GoblinAI>() != null)
        {
            GetComponent<GoblinAI>().GoblinDamagedSound();
            GetComponent<GoblinAI>().isAlerted = true;
        }


        if (GetComponent<Mutant>() != null)
        {
            GetComponent<Mutant>().MutantDamagedSound();
            GetComponent<Mutant>().isAlerted = true;
        }


        if (GetComponent<SuicideZombie>() !=null)
        {
            GetComponent<SuicideZombie>().ZombieDamagedSound();
        }
        enemyHealth -= damage;

        if (floatingText)
        {
            if (floatingText.GetComponent<TextMesh>().text != "")
            {
                floatingText.GetComponent<TextMesh>().text = "";
            }

            ShowFloatingText(damage);
        }

        // Fill is current over starting health: a Mutant at 275 hit for 55 shows 220/275 = 0.8.
        healthBar.fillAmount = enemyHealth / healthBarHP;
    }


    public void ShowFloatingText(float damage)
    {
        var go = Instantiate(floatingText, transform.position, Quaternion.identity, transform);
        // The cast truncates, so 12.7 damage displays as 12.
        int damageconvert = (int)damage;
        go.GetComponent<TextMesh>().fontSize = sizeFloating;
        go.GetComponent<TextMesh>().text = damageconvert.ToString();
    }


    public void Heal(float HealAmt)
    {
        // Caps at the starting health: a Mutant at 270 healed by 10 ends at 275.
        if (enemyHealth + HealAmt >= healthBarHP)
        {
            enemyHealth = healthBarHP;
        }

        else
        {
            enemyHealth += HealAmt;
        }
    }

    public void Defeated()
    {
        //Destroy this object

        if (PhotonNetwork.IsConnected)
        {
            if (PhotonNetwork.IsMasterClient)
            {
                PhotonNetwork.Destroy(this.gameObject);
            }
        }

    }
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The owner sends its health, and every other client replaces its own value with the one
        // received.
        if (stream.IsWriting)
        {
            stream.SendNext(enemyHealth);
        }

        else
        {
            enemyHealth = (float)stream.ReceiveNext();
        }
    }

    public override void OnEnable()
    {
        // Registering while enabled and removing on disable keeps Photon from calling back into a
        // disabled or destroyed component.
        PhotonNetwork.AddCallbackTarget(this);
    }

    public override void OnDisable()
    {
        PhotonNetwork.RemoveCallbackTarget(this);
    }
}
