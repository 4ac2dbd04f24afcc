/*
 * Binds a player's health bar image to one of the party portrait HP bars and seeds the displayed
 * health from PlayerStats. Awake caches sibling components. When no bar is assigned in the
 * inspector, it picks one by matching this object's PhotonView ID against the PlayerNetManager
 * connected-player list, and the slot index of the match becomes the portrait index. Room join and
 * leave callbacks refresh that list and pick again, so the bar follows seat changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class HealthBarScript : MonoBehaviourPunCallbacks, IInRoomCallbacks
{
    private PartySystem mypartysystem;
    private PlayerStats currentHealth;

    public float maxHealth { get; set; }

    public float UICurrentHealth { get; set; }

    public Image healthSlider;

    public int temp_Playercount;


    // photon
    private PhotonView PV;
    void Awake()
    {
        if(GetComponent<PlayerStats>() != null)
        {
            currentHealth = GetComponent<PlayerStats>();
        }

        if (GetComponent<PartySystem>() != null)
        {
            mypartysystem = GetComponent<PartySystem>();
        }

        if (GetComponent<PhotonView>() != null)
        {
            PV = GetComponent<PhotonView>();
        }
        else
        {
            Debug.Log("Can not Find PhotonView");
        }

        // Only an unassigned bar is picked automatically in Awake; the later room callbacks pick
        // again regardless.
        if (healthSlider == null)
        {
            RightHpSlider();
        }

        maxHealth = currentHealth.maxHP;
        UICurrentHealth = maxHealth;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Example: with three players connected and this view at index 1, the bar becomes
    /// PortraitHPBar[1]; with no match, the previous bar is kept. Offline, slot 0 is used.
    /// </summary>
    void RightHpSlider()
    {
        if (PlayerNetManager.PNM != null)
        {
            if (PhotonNetwork.IsConnected && PlayerNetManager.PNM.PlayersConnected.Count != 0)
            {
                for (int i = 0; i < PlayerNetManager.PNM.PlayersConnected.Count; i++)
                {
                    if (PlayerNetManager.PNM.PlayersConnected[i].GetComponent<PhotonView>().ViewID == PV.ViewID)
                    {
                        healthSlider = mypartysystem.PortraitHPBar[i];
                    }
                    temp_Playercount = PlayerNetManager.PNM.PlayersConnected.Count;
                }
            }
            else // 넷연결이 안되있으면 원래대로워
            {
                if (mypartysystem.PortraitHPBar != null)
                {
                    healthSlider = mypartysystem.PortraitHPBar[0];
                }
            }
        }
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        base.OnPlayerLeftRoom(otherPlayer);

        PlayerNetManager.PNM.UpdatePlayerList();
        RightHpSlider();
        Debug.Log("On Player Left The room ewfewfewfwefwe");
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        base.OnPlayerEnteredRoom(newPlayer);

        PlayerNetManager.PNM.UpdatePlayerList();
        RightHpSlider();
    }
}
