/*
 * Survives scene loads as the PNM singleton and rebuilds PlayersConnected, the shared list that
 * the party, nickname and room scripts read by index. When connected and in a room, Update
 * rebuilds the list only when the room's player count differs from its size; otherwise it rebuilds
 * every frame. A networked rebuild gathers objects tagged PvP1 to PvP4, Player and ArenaCheckedIn,
 * sorts them by owning actor number, and renames each one "Player" plus that number. This gives
 * the same order and names on every client. Each frame it also copies the music and SFX slider
 * values from the assigned settings object.
 */
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerNetManager : MonoBehaviourPunCallbacks
{
    public static PlayerNetManager PNM;

    /// <summary>
    /// After a networked rebuild the entries are in ascending OwnerActorNr order, so slot i refers
    /// to the same player on every client.
    /// </summary>
    public List<GameObject> PlayersConnected;        //All Players on set for a value check for display then name on screen that the local player is actually him
    /// <summary>
    /// After a networked rebuild, PlayersConnected and Temp point to the same list, so the two
    /// Clear calls at the start of the next rebuild empty that one list.
    /// </summary>
    public List<GameObject> Temp;


    //SETTINGS//
    private int currentScene;
    public GameObject settingsScript;
    public float musicValue;
    public float SFXValue;

    private void Awake()
    {
        //singletonPaterns
        currentScene = SceneManager.GetActiveScene().buildIndex;
        if (PNM == null)
        {
            PNM = this;
        }
        else
        {
            // The newcomer wins: the older object is destroyed and this instance becomes PNM.
            if (PNM != this)
            {
                Destroy(PNM.gameObject);
                PNM = this;
            }
        }
        // Keeping this object across scene loads preserves the list and the settings values
        // between the lobby and the arena.
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        Debug.Log(musicValue);

        if (PhotonNetwork.IsConnected && PhotonNetwork.CurrentRoom != null)
        {
            // For example, if the room reports 3 players but only 2 avatars exist so far, the list
            // is rebuilt every frame until the third object is found.
            if (PhotonNetwork.CurrentRoom.PlayerCount != PlayersConnected.Count)     //If we ever find a player  the actual player list
            {
                UpdatePlayerList();
            }
        }
        else
        {
            // Outside a room, the list is rebuilt every frame through the fallback branch.
            UpdatePlayerList();
        }

        if(settingsScript != null)
        {
            musicValue = settingsScript.GetComponent<SettingsScript>().MusicSlider.value;
            SFXValue = settingsScript.GetComponent<SettingsScript>().SFXSlider.value;
        }
    }
    public void UpdatePlayerList()
    {
      
        PlayersConnected.Clear();
        Temp.Clear();

        if (PhotonNetwork.IsConnected && GameObject.FindGameObjectsWithTag("Player") != null)
        {
            // Each PvP tag adds at most one object, whichever one Unity finds first with that tag.
            if (GameObject.FindGameObjectWithTag("PvP1"))
            {
                Temp.Add(GameObject.FindGameObjectWithTag("PvP1"));
            }
            if (GameObject.FindGameObjectWithTag("PvP2"))
            {
                Temp.Add(GameObject.FindGameObjectWithTag("PvP2"));
            }
            if (GameObject.FindGameObjectWithTag("PvP3"))
            {
                Temp.Add(GameObject.FindGameObjectWithTag("PvP3"));
            }
            if (GameObject.FindGameObjectWithTag("PvP4"))
            {
                Temp.Add(GameObject.FindGameObjectWithTag("PvP4"));
            }
            foreach (var player in GameObject.FindGameObjectsWithTag("Player"))    //ONLINE //For each player we find with the tag player...
            {
                // The PhotonView check matters because the sort and the renaming below read a
                // PhotonView from every entry.
                if (player.GetComponent<PhotonView>() != null)      //if we find the Photonview in the player...
                {
                    Temp.Add(player);                                 //Added to the list
                }
                //Place any custom NetWork Tag here to find the players as well
            }
            foreach (var player in GameObject.FindGameObjectsWithTag("ArenaCheckedIn"))    //ONLINE //For each player we find with the tag arena...
            {
                if (player.GetComponent<PhotonView>() != null)      //if we find the Photonview in the player...
                {
                    Temp.Add(player);                                 //Added to the list
                }
                //Place any custom NetWork Tag here to find the players as well
            }
            // For example, actor numbers 3, 1, 2 sort to 1, 2, 3, so index 0 holds the lowest
            // actor number.
            Temp = Temp.OrderBy(x => x.GetComponent<PhotonView>().OwnerActorNr).ToList();

            PlayersConnected = Temp;

            foreach(var player in PlayersConnected)
            {
                // An object owned by actor 2, for example, is renamed "Player2".
                player.name = "Player" + player.GetComponent<PhotonView>().OwnerActorNr;
            }

          
        }
        else
        {
            // The fallback uses only Player-tagged objects, in the order Unity returns them, with
            // no sorting or renaming.
            PlayersConnected = GameObject.FindGameObjectsWithTag("Player").ToList<GameObject>();
        }
    }

    public string GetmeTheNickname()
    {
        // The list is rebuilt first so the lookup sees current objects; null is returned when no
        // entry belongs to this client.
        UpdatePlayerList();
        for (int i = 0; i < PlayersConnected.Count; i++)
        {
            if (PlayersConnected[i].GetComponent<PhotonView>().IsMine)       //Find the Player (Local)                       
            {
                  return PlayersConnected[i].GetComponent<PhotonView>().Owner.NickName;       //return the local nick name in there
            }
        }
        return null;
    }

    public GameObject GetmeTheLocalPlayer()
    {
        // Unlike GetmeTheNickname, this searches the list as it stands, without rebuilding it.
        for (int i = 0; i < PlayersConnected.Count; i++)
        {
            if (PlayersConnected[i].GetComponent<PhotonView>().IsMine)       //Find the Player (Local)                       
            {
                return PlayersConnected[i].gameObject;       //return the local player
            }
        }
        Debug.Log("No local player");
        return null;
    }


    public int GetLocalPlayerIndex()
    {
        for (int i = 0; i < PlayersConnected.Count; i++)
        {
            if (PlayersConnected[i].gameObject.GetComponent<PhotonView>().IsMine)       //Find the Player (Local)                       
            {
                return i;       //return the local player index
            }
        }
        // 0 is returned both when the local player is first and when no local entry is found.
        return 0;
    }
}
