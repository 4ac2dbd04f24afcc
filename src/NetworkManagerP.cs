/*
 * Connects the client to Photon on start, turns the lobby button green once the master server
 * answers, and on the login click stores the typed nickname and joins the default lobby. Update
 * watches PhotonNetwork.CountOfRooms and rejoins the lobby whenever the count changes, which
 * refreshes the room list. Rooms are created in one of two ways: with fixed options (visible,
 * open, four players, named "Room" plus a counter), or from the custom fields set on this
 * component. A failed random join or a failed create falls back to the fixed CreateRoom. That
 * method bumps the counter on every call, so each retry uses a new name.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
public class NetworkManagerP : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Awake sets this field, so each new instance overwrites it.
    /// </summary>
    public static NetworkManagerP lobby;

    [Header("Login UI")]
    public InputField NicknameInput;
    public GameObject connectToLobby;

    /// <summary>
    /// This starts true and follows the input field only when CheckingNullScript is called.
    /// </summary>
    public bool nameisNull;

    //Custom Room

    public bool visible;
    /// <summary>
    /// Together with visible above, these fields supply the RoomOptions and room name used by
    /// OnClick_CreateCustomRoom.
    /// </summary>
    public bool Open;
    public byte maxP;
    public Text roomN;


    /// <summary>
    /// This starts at -1, so the first CreateRoom pre-increments it to 0 and names the room
    /// "Room0".
    /// </summary>
    private int roomId = -1;

    /// <summary>
    /// This holds the last room count Update saw; it is reset to 0 only when Start begins a new
    /// connection.
    /// </summary>
    public int roomsNow;

    private void Awake()
    {
        nameisNull = true;
        lobby = this;
    }

    private void Start()
    {
        // Skipping the connect when already connected keeps a reloaded scene from starting a
        // second connection.
        if (!PhotonNetwork.IsConnected)
        {
            roomsNow = 0;
            PhotonNetwork.ConnectUsingSettings();
        }
    }

    void Update()
    {
        // For example, if roomsNow is 0 and the server reports 2 rooms, RefreshRoomList runs once
        // and roomsNow becomes 2, so the refresh does not repeat until the count changes again.
        if (PhotonNetwork.IsConnected && roomsNow != PhotonNetwork.CountOfRooms)
        {
            RefreshRoomList();
            roomsNow = PhotonNetwork.CountOfRooms;
        }
    }

    public override void OnConnectedToMaster()
    {
        //Synchronize you scenes between everyone
        PhotonNetwork.AutomaticallySyncScene = true;
        Debug.Log("Client has connected to the master server");
        Debug.Log("We are now connected to the " + PhotonNetwork.CloudRegion + " server!");
        //Turn on the lobby button when we conetcted
        Debug.Log("Welcome Stranger");
        // The button colour is the only sign given here that the master server was reached.
        connectToLobby.GetComponent<Image>().color = Color.green;

    }

    //After clicking login button
    public void OnconnectToLobbyClicked()
    {
        string temp = NicknameInput.text;
        // An empty field does nothing at all: no log and no placeholder change.
        if (!string.IsNullOrEmpty(temp))
        {
            // The nickname is set and the lobby joined only while connected; otherwise the
            // placeholder text is replaced with a message.
            if (PhotonNetwork.IsConnected)
            {
                //Set Player Nickname to whatever we get from the input field
                PhotonNetwork.LocalPlayer.NickName = temp;
                Debug.Log("Login Button Clicked");
                //join default lobby when we press the login call is made!
                PhotonNetwork.JoinLobby();
                return;
            }
            else
            {
                Debug.Log("PlayerName is Invalid!");
                NicknameInput.placeholder.GetComponent<Text>().text = "Playername Invalid!";
            }
        }
    }

    //Check if we have printed a valid name

    public void CheckingNullScript()
    {
       

        string temp = NicknameInput.text;

        if (!string.IsNullOrEmpty(temp))
        {
            nameisNull = false;
        }
        else nameisNull = true;

    }
    //Once we joined lobby then print a line
    public override void OnJoinedLobby()
    {
        base.OnJoinedLobby();
        Debug.Log("We joined a Lobby");
    }

    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        Debug.Log("Tried to join a random game but failed. There must be no open games available");
        // A failed random join always leaves this client trying to host a fixed four-player room.
        CreateRoom();
    }

    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        base.OnJoinRoomFailed(returnCode, message);
        Debug.Log("Maybe that room name does not exist?");
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        base.OnDisconnected(cause);
        Debug.Log(cause);
    }

    //Create Room

    public void CreateRoom()
    {
        Debug.Log("Trying to create a room");
        // The pre-increment means the first call makes "Room0" and the next makes "Room1".
        roomId++;

        RoomOptions options = new RoomOptions { IsVisible = true, IsOpen = true, MaxPlayers = 4 };
        PhotonNetwork.CreateRoom("Room" + roomId, options, null);
    }

    public void OnClick_CreateCustomRoom()
    {
        Debug.Log("Trying to create a room");
        RoomOptions options = new RoomOptions { IsVisible = visible, IsOpen = Open, MaxPlayers = maxP };

        if (string.IsNullOrEmpty(roomN.text))
        {
            // The post-increment uses roomId before bumping it. With roomId still at -1 this makes
            // "Room-1", and a later CreateRoom pre-increments from 0 to make "Room1".
            PhotonNetwork.CreateRoom("Room" + roomId++, options, null);
            return;
        }
        PhotonNetwork.CreateRoom(roomN.text, options, null);
    }
    public override void OnCreatedRoom()
    {
        base.OnCreatedRoom();

        Debug.Log("Room Created SuccessFully " + PhotonNetwork.CurrentRoom.Name);
    }

    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        Debug.Log("There may be a room with the same name, failed!");
        // Every failure calls CreateRoom again with the next counter value, so repeated failures
        // keep retrying with rising names.
        CreateRoom();
    }

    public override void OnLeftLobby()
    {
        base.OnLeftLobby();
        Debug.Log("You left the Lobby!");
    }

    public void RefreshRoomList()
    {
        if (PhotonNetwork.IsConnected)
        {
            // Rejoining the lobby is how the room list gets refreshed here; Update calls this
            // whenever the room count changes.
            PhotonNetwork.JoinLobby();
            Debug.Log("We Just Joined a Lobby and Room List well be refresh");
        }
    }
}
