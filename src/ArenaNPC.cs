/*
 * Lets a player open the PvP arena by pressing E at this NPC, which is allowed only while
 * PlayerDetection counts more than one player. The trigger callbacks keep inTrigger and the
 * enough/not-enough prompts current, and Update reacts to the key. Starting the arena turns on the
 * arena audio and PvP collider and hides the NPC and its portal, which also ends this script's
 * Update.
 */
using UnityEngine;
using Photon.Pun;

public class ArenaNPC : MonoBehaviour
{

    public GameObject ArenaAudio;
    public BoxCollider pvpColliderActive;
    public GameObject playerDetection;
    public GameObject portalObject;
    public GameObject canvas;
    public GameObject notEnoughPlayers;
    public GameObject enoughPlayers;
    public bool inTrigger;
    public PhotonView PV;

    private void Awake()
    {
        PV = GetComponent<PhotonView>();
    }
    void Update()
    {
        if (inTrigger == true && (Input.GetKeyDown(KeyCode.E) == true))
        {
            
            if (PhotonNetwork.IsConnected == true) 
            {
                // AllBuffered runs StartArena on every client and replays it for players who join
                // later, so everyone sees the arena started.
                PV.RPC("StartArena", RpcTarget.AllBuffered);
            }
            else
            {
                ArenaAudio.SetActive(true);
                pvpColliderActive.enabled = true;
                transform.gameObject.SetActive(false);
                portalObject.SetActive(false);
            }      
        }  
       
    }
    private void OnTriggerStay(Collider other)
    {
        // Only this client's own player arms the key and sees the prompts; starting the arena needs
        // a player count of at least 2.
        if (other.GetComponent<PlayerController>() == null || !other.GetComponent<PhotonView>().IsMine)
        {
            return;
        }
        canvas.SetActive(true);
        if (playerDetection.GetComponent<PlayerDetection>().Players.Count > 1)
        {
            inTrigger = true;
            enoughPlayers.SetActive(true);
            notEnoughPlayers.SetActive(false);
        }
        else 
        {
            inTrigger = false;
            notEnoughPlayers.SetActive(true);
            enoughPlayers.SetActive(false);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        inTrigger = false;
        canvas.SetActive(false);
        enoughPlayers.SetActive(false);
        notEnoughPlayers.SetActive(false);
    }

    [PunRPC]
    void StartArena()
    {
        ArenaAudio.SetActive(true);
        pvpColliderActive.enabled = true;
        transform.gameObject.SetActive(false);
        portalObject.SetActive(false);
    }

}
