/*
 * Keeps the party panel in step with PlayerNetManager.PNM.PlayersConnected. For each index i,
 * child i of this object, PartyNickNames[i] and hpBar[i] all stand for list entry i. In Awake, and
 * whenever the list changes size, it switches on one child per listed player and writes that
 * player's nickname. Every frame it also sets each HP bar's fill from PlayerStats currentHP over
 * maxHP. When a player leaves the room, every child except the first is hidden until the count
 * check shows them again.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
 * UI Feature that helps visualize all players in the party!
 * It shows the players nickname and Hp and it updates
 * everytime a new player joins or a player left.
 * 
 */

public class PartySystemNew : MonoBehaviourPunCallbacks, IInRoomCallbacks                
{
    [SerializeField]
    private List<Text> PartyNickNames = new List<Text>();        //A Container of All 4 Nickname Player Text
    [SerializeField]
    private List<Image> hpBar = new List<Image>();              //Still RnD but we are going to fill these bars with the squad hp.

    /// <summary>
    /// It starts at -1, which no list count can equal, so the first Update always rebuilds the
    /// slots and records the count.
    /// </summary>
    private int currentPlayers;                          //Current player int for checking how many players are in the room.

    private void Awake()
    {           
        currentPlayers = -1;
        // This needs PlayerNetManager.PNM to be set already when this Awake runs.
        CheckIfPlayerisOn();
    }

    void Update()
    {
        if(PlayerNetManager.PNM.PlayersConnected.Count != currentPlayers)       //If we find new player...
        {
            CheckIfPlayerisOn();              //Enable the text element for each player in the room.
            currentPlayers = PlayerNetManager.PNM.PlayersConnected.Count;                    //Remember how many players we found
        }
        // This runs every frame, because health changes without changing the size of the list.
        CalculateHealth();
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        // The player list shrinks after a departure, so the count check in Update switches the
        // remaining slots back on.
        CleanUp();
    }

    void CheckIfPlayerisOn()
    {
        for (int i = 0; i < PlayerNetManager.PNM.PlayersConnected.Count; i++)
        {
            if (PlayerNetManager.PNM.PlayersConnected[i].gameObject != null)
            {
                transform.GetChild(i).gameObject.SetActive(true);
                //Set The Local Player Nick name
                if (PlayerNetManager.PNM.PlayersConnected[i].gameObject.GetComponent<PhotonView>().IsMine)
                {
                    // For the local player the name is read from PhotonNetwork.LocalPlayer; other
                    // players' names come from their view's owner.
                    PartyNickNames[i].text = PhotonNetwork.LocalPlayer.NickName;
                }
                else
                {
                    PartyNickNames[i].text = PlayerNetManager.PNM.PlayersConnected[i].GetComponent<PhotonView>().Owner.NickName;
                }
            }
        }
    }

    void CleanUp()
    {
        // Starting at 1 keeps the first slot visible.
        for (int i = 1; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    void CalculateHealth()                                  //Calculate the health of all connected player in the squad
    {
        
        for (int i = 0; i < PlayerNetManager.PNM.PlayersConnected.Count; i++)
        {
          
            if (PlayerNetManager.PNM.PlayersConnected[i].GetComponent<PhotonView>().IsMine)
            {
                // Both branches write the same ratio, currentHP over maxHP from slot i's
                // PlayerStats, into fillAmount.
                hpBar[i].fillAmount = PlayerNetManager.PNM.PlayersConnected[i].gameObject.GetComponent<PlayerStats>().currentHP / PlayerNetManager.PNM.PlayersConnected[i].gameObject.GetComponent<PlayerStats>().maxHP;
            }
            else
            {
                hpBar[i].fillAmount = PlayerNetManager.PNM.PlayersConnected[i].gameObject.GetComponent<PlayerStats>().currentHP / PlayerNetManager.PNM.PlayersConnected[i].gameObject.GetComponent<PlayerStats>().maxHP;
            }
        }
    }
}
