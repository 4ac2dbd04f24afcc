/*
 * A persistent room singleton that starts the match once a room is joined. On OnJoinedRoom, only
 * the master client calls PhotonNetwork.LoadLevel with multiplayerScene; other clients follow
 * through the scene sync that NetworkManagerP enables. Every loaded scene passes through
 * OnSceneFinisedLoading, and when the scene's name equals multiplayerScene, a networked
 * "NetPlayer" prefab is spawned at this object's position. Players entering or leaving the room
 * trigger a rebuild of PlayerNetManager.PNM's list.
 */
using Photon.Pun;
using Photon.Realtime;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomController : MonoBehaviourPunCallbacks, IInRoomCallbacks
{
    public static RoomController room;
    PhotonView PV;

    public string multiplayerScene;
    private string currentScene;
    private Scene TempScene;


    private void Awake()
    {
        if (room == null)           //making a singletonpattern
        {
            room = this;
        }
        else
        {
            if (room != this)
            {
                // As in PlayerNetManager, the newest instance replaces the older one.
                Destroy(room.gameObject);
                room = this;
            }
        }
        DontDestroyOnLoad(gameObject);  //Makes the game manager not restart
        PV = GetComponent<PhotonView>();
    }

    #region Photon Callbacks

    public override void OnEnable()
    {
        base.OnEnable();
        PhotonNetwork.AddCallbackTarget(this);
        // Subscribing in OnEnable and unsubscribing in OnDisable stops a disabled or destroyed
        // copy from reacting to later scene loads.
        SceneManager.sceneLoaded += OnSceneFinisedLoading;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        PhotonNetwork.RemoveCallbackTarget(this);
        SceneManager.sceneLoaded -= OnSceneFinisedLoading;
    }

    public override void OnJoinedRoom()
    {
        base.OnJoinedRoom();

        Debug.Log(PhotonNetwork.LocalPlayer.NickName + " Has joined " + PhotonNetwork.CurrentRoom.Name);
        StartGame();
    }

    #endregion


    #region Private Methods 

    void StartGame()
    {
        Debug.Log("Loading Main Town");

        // Non-master clients return here and depend on scene sync to load the same level.
        if (!PhotonNetwork.IsMasterClient)
            return;
        PhotonNetwork.LoadLevel(multiplayerScene);
    }

    void OnSceneFinisedLoading(Scene scene, LoadSceneMode mode)
    {
        currentScene = scene.name;
        // The comparison is by scene name, so multiplayerScene must hold the scene's name.
        if (currentScene == multiplayerScene)
        {
            CreatePlayer();
        }
    }

    public void MoveToThisScene()
    {
    }
    void CreatePlayer()
    {
        // Every client that loads the scene gets this callback, so each one spawns its own
        // NetPlayer.
        PhotonNetwork.Instantiate(Path.Combine("Prefabs", "Player_Prefab", "NetPlayer"), transform.position, Quaternion.identity, 0);
    }

    #endregion

    #region UI Callbacks

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        base.OnPlayerLeftRoom(otherPlayer);
        Debug.Log(otherPlayer.NickName + "has left the game");
        // The list is rebuilt at once instead of waiting for PlayerNetManager's count check.
        PlayerNetManager.PNM.UpdatePlayerList();
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        base.OnPlayerEnteredRoom(newPlayer);
        Debug.Log(newPlayer.NickName + " Join my room");
        PlayerNetManager.PNM.UpdatePlayerList();
    }
        #endregion
}
