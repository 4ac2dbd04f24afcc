/*
 * Sets the Text on this object to a player's nickname, at start and again whenever
 * PlayersConnected changes size. CheckNickName writes the text once for each list entry, so the
 * name left showing belongs to the last entry. That is the local nickname if the last entry
 * belongs to this client, otherwise that entry owner's nickname.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerNickName : MonoBehaviour         //Feature for: PvP Map/Main Menu/Future Update. Who ever wants a feature that will show a location legend for each player will have an option to do so.
{
    private int CurrentOnPlayers;
    private GameObject myLocalPlayer;
    void Start()
    {
        // PlayerNetManager.PNM must already be set when Start runs.
        CurrentOnPlayers = PlayerNetManager.PNM.PlayersConnected.Count;
        CheckNickName();
    }
    void Update()
    {
        if (PlayerNetManager.PNM.PlayersConnected.Count != CurrentOnPlayers)
        {
            CheckNickName();
            CurrentOnPlayers = PlayerNetManager.PNM.PlayersConnected.Count;
        }
    }

    void CheckNickName()
    {
        for (int i = 0; i < PlayerNetManager.PNM.PlayersConnected.Count; i++)
        {
            if (PlayerNetManager.PNM.PlayersConnected[i].GetComponent<PhotonView>().Owner.IsLocal && PlayerNetManager.PNM.PlayersConnected[i].GetComponent<PhotonView>().IsMine)       //Find the Player (Local)                       
            {
                // For the local entry, the name comes from PhotonNetwork.LocalPlayer rather than
                // from the view's owner.
                gameObject.GetComponent<Text>().text = PhotonNetwork.LocalPlayer.NickName;       //return the local nick name in there
            }
            else
            {
                gameObject.GetComponent<Text>().text = PlayerNetManager.PNM.PlayersConnected[i].gameObject.GetComponent<PhotonView>().Owner.NickName;
            }
        }

    }
}
