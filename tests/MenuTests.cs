// Menus, lobby and rooms through the main menu scene as the game builds it, on the
// Photon stand-in, with a second client where a test needs another player.
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test loads the main menu through Host and checks menus, the lobby and rooms. MainMenu waits
/// two frames for the connection and types a nickname when given one. JoinGame carries on through
/// the fade's ChangeScene until a Player-tagged avatar appears. Other players are separate peers
/// from PhotonServer.Connect, whose rooms the lobby lists. The static properties look objects up in
/// the scene each time they are read, so they reach the instances of whatever scene is loaded. The
/// asserts read widgets, PhotonNetwork state, the active scene, and Host's logs and quit flag.
/// </summary>
public class MenuTests : Scene
{
    static GameObject Find(string name) => GameObject.Find(name);
    static FadeScript Fade => Find("Fade").GetComponent<FadeScript>();
    static SceneChange Menu => Find("Canvas").GetComponent<SceneChange>();
    static InputField Nickname => Find("NicknameInput").GetComponent<InputField>();

    /// <summary>The main menu, connected; with a name typed when one is given.</summary>
    static NetworkManagerP MainMenu(string name = null)
    {
        Host.LoadScene(World.MainMenu);
        // The connection is only up after the second frame.
        Host.Frames(2);
        if (name != null)
        {
            Nickname.text = name;
        }
        // lobby is NetworkManagerP's static instance in the loaded scene.
        return NetworkManagerP.lobby;
    }

    static Room JoinGame()
    {
        MainMenu("Hero");
        Fade.ChangeScene();
        // It waits up to 2 s for the avatar. The result is not checked, so callers assert on the
        // returned room.
        Host.RunUntil(() => GameObject.FindGameObjectWithTag("Player") != null, 2f);
        return PhotonNetwork.CurrentRoom;
    }

    [Fact]
    public void ConnectsAtStartAndTurnsTheLobbyButtonGreen()
    {
        Host.LoadScene(World.MainMenu);
        Host.Frame();
        // After one frame the button is not yet green, and it turns green once the connection
        // completes on the second.
        Assert.NotEqual(Color.green, Find("LobbyButton").GetComponent<Image>().color);
        Host.Frame();
        Assert.True(PhotonNetwork.IsConnected);
        Assert.True(PhotonNetwork.AutomaticallySyncScene);
        Assert.Equal(Color.green, Find("LobbyButton").GetComponent<Image>().color);
    }

    [Fact]
    public void LoginSetsTheNicknameAndJoinsTheLobby()
    {
        MainMenu("Hero").OnconnectToLobbyClicked();
        Host.Frame();
        Assert.Equal("Hero", PhotonNetwork.LocalPlayer.NickName);
        // Host.Logs holds the logged lines, and the lobby callback's message shows the join
        // happened.
        Assert.Contains("We joined a Lobby", Host.Logs);
    }

    [Fact]
    public void LoginWithoutANameOrConnectionDoesNotJoin()
    {
        // An empty name is refused before the click logs anything.
        MainMenu("").OnconnectToLobbyClicked();
        Assert.DoesNotContain("Login Button Clicked", Host.Logs);
        Assert.Equal("Enter Your NickName", Nickname.placeholder.GetComponent<Text>().text);
        Menu.OpenLoginMenu();
        Menu.CloseLoginMenu();
        Assert.True(Menu.namePanel.activeSelf);

        // With a name but no connection, the refusal text differs. CloseLoginMenu then hides
        // namePanel, unlike the earlier close while connected.
        PhotonNetwork.Disconnect();
        Host.Frame();
        Nickname.text = "Hero";
        NetworkManagerP.lobby.OnconnectToLobbyClicked();
        Assert.Equal("Playername Invalid!", Nickname.placeholder.GetComponent<Text>().text);
        Menu.CloseLoginMenu();
        Assert.False(Menu.namePanel.activeSelf);
    }

    [Fact]
    public void PlayCreatesRoom0AndOnAnotherFailureRoom1()
    {
        Assert.Equal("Room0", JoinGame().Name);
        Assert.True(PhotonNetwork.IsMasterClient);

        // World.Start restarts the world. Bob then holds a closed Room0, so creating Room0 fails
        // and Play falls back to Room1.
        World.Start();
        PhotonServer.Connect("Bob").CreateRoom("Room0", new RoomOptions { IsOpen = false });
        Assert.Equal("Room1", JoinGame().Name);
    }

    [Fact]
    public void PlayWithoutANameOnlyFades()
    {
        // With no name the fade-in runs, but no fade-out and no room follow.
        MainMenu("");
        Fade.ChangeScene();
        Host.Frames(2);
        Assert.True(Fade.animator.GetBool("FadeIn"));
        Assert.False(Fade.animator.GetBool("FadeOut"));
        Assert.False(PhotonNetwork.InRoom);
    }

    [Theory]
    [InlineData("Arena", "Arena")]
    [InlineData("", "Room-1")]
    [InlineData("Taken", "Room0")]
    public void CustomRoomUsesTheFieldsAndRetriesATakenName(string typed, string created)
    {
        // Bob's hidden room "Taken" exists before the menu loads.
        PhotonServer.Connect("Bob").CreateRoom("Taken", new RoomOptions { IsVisible = false });
        NetworkManagerP network = MainMenu("Hero");
        network.roomN.text = typed;
        network.visible = false;
        network.maxP = 2;
        network.OnClick_CreateCustomRoom();
        Host.Frames(3);
        Assert.Equal(created, PhotonNetwork.CurrentRoom.Name);
        // Traced: "Arena" gives a hidden Arena with 2 places, and empty gives Room-1. "Taken"
        // fails, and the retry ignores the fields, making a visible Room0 with 4 places.
        Assert.Equal(typed == "Taken", PhotonNetwork.CurrentRoom.IsVisible);
        Assert.Equal(typed == "Taken" ? 4 : 2, PhotonNetwork.CurrentRoom.MaxPlayers);
    }

    /// <summary>Bob's and Ann's rooms, and Hero's lobby menu open on the list of them.</summary>
    static Transform Lobby(out RemoteClient ann, byte bobsPlaces = 0)
    {
        // A MaxPlayers of 0 leaves Bob's room without a player limit.
        PhotonServer.Connect("Bob").CreateRoom("Bob's room", new RoomOptions { MaxPlayers = bobsPlaces });
        ann = PhotonServer.Connect("Ann");
        ann.CreateRoom("Ann's room");
        MainMenu("Hero");
        Fade.OpenLobbyMenu();
        // Two frames let the room list arrive and its listings build under RoomList.
        Host.Frames(2);
        return Find("RoomList").transform;
    }

    [Fact]
    public void LobbyListsRoomsDropsGoneOnesAndJoinsOnClick()
    {
        Transform list = Lobby(out RemoteClient ann);
        Assert.True(Find("LobbyMenu").activeSelf);
        // The listings keep the order in which the rooms were made.
        Assert.Equal(new[] { "Bob's room", "Ann's room" }, list.Cast<Transform>().Select(t => t.GetComponent<RoomListingScript>().RoomName));

        // Ann's leaving empties her room, so it drops out, and roomsNow counts only Bob's.
        ann.LeaveRoom();
        Host.Frames(2);
        Assert.Equal("Bob's room", list.GetChild(0).Find("RoomName").GetComponent<Text>().text);
        Assert.Equal(1, list.childCount);
        Assert.Equal(1, NetworkManagerP.lobby.roomsNow);

        // Each listing is a Button whose click joins its room.
        list.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Host.Frames(2);
        Assert.Equal("Bob's room", PhotonNetwork.CurrentRoom.Name);
    }

    [Fact]
    public void LobbyDropsFullAndClosedRoomsAndListsOneThatReopens()
    {
        Transform list = Lobby(out RemoteClient ann, 2);
        Assert.Equal(2, list.childCount);

        // With 2 places, Cid's join fills Bob's room. A full room and a closed room are both
        // dropped.
        PhotonServer.Connect("Cid").JoinRoom("Bob's room");
        ann.CurrentRoom.IsOpen = false;
        Host.Frames(2);
        Assert.Equal(0, list.childCount);

        // Reopening brings Ann's room back as the only listing.
        ann.CurrentRoom.IsOpen = true;
        Host.Frames(2);
        Assert.Equal("Ann's room", list.GetChild(0).GetComponent<RoomListingScript>().RoomName);
        Assert.Equal(1, list.childCount);
    }

    [Fact]
    public void LobbyReopenedAfterARoomClosedListsOnlyOpenRoomsAndJoinsOnClick()
    {
        Transform list = Lobby(out RemoteClient ann);
        // The change arrives while the menu is closed, so reopening must rebuild the list from
        // open rooms only.
        Fade.CloseLobbyMenu();
        ann.CurrentRoom.IsOpen = false;
        Host.Frames(2);

        Fade.OpenLobbyMenu();
        Host.Frames(2);
        Assert.Equal(new[] { "Bob's room" }, list.Cast<Transform>().Select(t => t.GetComponent<RoomListingScript>().RoomName));
        list.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Host.Frames(2);
        Assert.Equal("Bob's room", PhotonNetwork.CurrentRoom.Name);
    }

    [Fact]
    public void LobbyClickDoesNothingWhenNotConnected()
    {
        MainMenu();
        PhotonNetwork.Disconnect();
        Host.Frame();
        // A join by name while disconnected is ignored.
        Find("Canvas").transform.Find("LobbyMenu").GetComponent<LobbyCanvas>().OnClickJoinRoom("Bob's room");
        Host.Frame();
        Assert.False(PhotonNetwork.InRoom);
    }

    // Play creates a room as master, or joins another player's room and follows its master into the town.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void JoiningLoadsTheTownWithNetPlayerAndAvatarAtASpawnPoint(bool othersRoom)
    {
        if (othersRoom)
        {
            RemoteClient bob = PhotonServer.Connect("Bob");
            bob.CreateRoom("Bob's room", new RoomOptions { MaxPlayers = 4 });
            // Bob loads the town as master, so Hero follows into it on joining.
            bob.LoadLevel(World.Town);
        }
        Assert.Equal(othersRoom ? "Bob's room" : "Room0", JoinGame().Name);
        Assert.Equal(othersRoom, !PhotonNetwork.IsMasterClient);
        Assert.Equal(World.Town, SceneManager.GetActiveScene().name);
        GameObject avatar = GameObject.FindGameObjectWithTag("Player");
        Assert.True(avatar.GetComponent<PhotonView>().IsMine);
        Assert.NotNull(Find("NetPlayer(Clone)"));
        // The avatar stands exactly on one of GameSetup's spawn points.
        Assert.Contains(GameSetup.GS.spawnPoints, p => p.position == avatar.transform.position);
    }

    [Fact]
    public void WithoutGameSetupTheAvatarSpawnsAtTheOrigin()
    {
        // Scene 4, "Empty", holds only a camera, so it has no GameSetup.
        Host.RegisterScene(4, "Empty", () => World.Node("Main Camera", null, "MainCamera").AddComponent<Camera>());
        MainMenu("Hero");
        RoomController.room.multiplayerScene = "Empty";
        Fade.ChangeScene();
        Host.Frames(4);
        PhotonPlayer net = Object.FindObjectOfType<PhotonPlayer>();
        // Without spawn points the avatar appears at the origin, and its PhotonView is kept as
        // AvatarPV.
        Assert.Equal(Vector3.zero, net.myAvatar.transform.position);
        Assert.Equal(net.myAvatar.GetComponent<PhotonView>(), net.AvatarPV);
    }

    [Fact]
    public void ASecondPlayerEnteringOrLeavingRebuildsThePartyList()
    {
        Room room = JoinGame();
        RemoteClient bob = PhotonServer.Connect("Bob");
        bob.JoinRoom(room.Name);
        // Bob's avatar is instantiated over the network, and party names follow join order.
        bob.Instantiate("Prefabs/Player_Prefab/Player", Vector3.zero, Quaternion.identity);
        Host.Frames(2);
        Assert.Equal(new[] { "Player1", "Player2" }, PlayerNetManager.PNM.PlayersConnected.Select(p => p.name));

        bob.LeaveRoom();
        Host.Frames(2);
        Assert.Equal(new[] { "Player1" }, PlayerNetManager.PNM.PlayersConnected.Select(p => p.name));
    }

    // Leaving also works once the connection has dropped in the town
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DisconnectLeavesTheRoomAndReturnsToTheMenu(bool dropped)
    {
        JoinGame();
        // These references are taken before leaving, so the checks can tell what was destroyed and
        // what was kept.
        GameObject oldRoomController = RoomController.room.gameObject;
        MultiplayerSetting settings = MultiplayerSetting.multiplayerSettings;
        if (dropped)
        {
            PhotonNetwork.Disconnect();
            Host.Frame();
        }
        World.Node("Leave").AddComponent<Disconnect>().DisconnectPlayer();
        Host.Frames(4);
        // Exactly one MultiplayerSetting remains, and it is the one from before.
        Assert.Equal(new[] { settings }, Object.FindObjectsOfType<MultiplayerSetting>());
        Assert.False(PhotonNetwork.InRoom);
        Assert.Equal(World.MenuIndex, SceneManager.GetActiveScene().buildIndex);
        // The RoomController and the town's managers are gone, and the green button shows the menu
        // connected again.
        Assert.True(oldRoomController == null);
        Assert.Null(Find("UIManager"));
        Assert.Null(Find("QuestManager"));
        Assert.Equal(Color.green, Find("LobbyButton").GetComponent<Image>().color);
    }

    [Fact]
    public void GameSetupDisconnectsThenLoadsTheMenu()
    {
        JoinGame();
        // GameSetup's leave path ends fully disconnected, not just out of the room.
        GameSetup.GS.DisconnectPlayer();
        Host.Frames(2);
        Assert.False(PhotonNetwork.IsConnected);
        Assert.Equal(World.MainMenu, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NetworkInfoShowsTheRoomOrTheOfflineMessage()
    {
        MainMenu("Hero");
        Text info = Find("NetworkInfo").GetComponent<Text>();
        // Before a room the text starts with "No Room". After CreateRoom it names Room0 and the
        // server address.
        Assert.StartsWith("Room Number: No Room", info.text);
        NetworkManagerP.lobby.CreateRoom();
        Host.Frames(2);
        Assert.Contains("Room0", info.text);
        Assert.Contains(PhotonNetwork.ServerAddress, info.text);
    }

    [Fact]
    public void SplashScreensLoadTheNextSceneAfterThreeSeconds()
    {
        Host.LoadScene(World.Splash);
        // Each splash lasts 3 s. Splash moves to Intro between 2.9 and 3.1 s, Intro reaches
        // MainMenu within the next 3.1 s, and MainMenu then stays.
        Host.Run(2.9f);
        Assert.Equal(World.Splash, SceneManager.GetActiveScene().name);
        Host.Run(0.2f);
        Assert.Equal(World.Intro, SceneManager.GetActiveScene().name);
        Host.Run(3.1f);
        Assert.Equal(World.MainMenu, SceneManager.GetActiveScene().name);
        Host.Run(4f);
        Assert.Equal(World.MainMenu, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FadeButtonsSetTheirAnimatorFlags()
    {
        MainMenu();
        // Each button sets its own flag, and none clears another's.
        Fade.FadeToScene();
        Fade.FadeToSceneCreateRoom();
        Fade.PortalFadeTransition();
        Assert.True(Fade.animator.GetBool("FadeOut") && Fade.animator.GetBool("CreateRoom") && Fade.animator.GetBool("PortalFade"));
    }

    [Fact]
    public void MainMenuButtonsOpenAndClosePanelsLoadScenesAndQuit()
    {
        MainMenu();
        Menu.OpenSettingPanel();
        Menu.OpenCredits();
        Assert.True(Menu.settingsPanel.activeSelf && Menu.creditsPanel.activeSelf);
        // Escape closes the settings panel on the next frame but leaves credits open until
        // CloseCredits.
        Host.SetKey(KeyCode.Escape, true);
        Host.Frame();
        Assert.False(Menu.settingsPanel.activeSelf);
        Menu.CloseCredits();
        Assert.False(Menu.creditsPanel.activeSelf);
        Menu.OpenLoginMenu();
        Menu.CloseNetworkPanel();
        Assert.False(Menu.namePanel.activeSelf);
        // CloseNetworkPanel hides the name panel and resets displayName to the prompt.
        Assert.Equal("Enter Your NickName", Menu.displayName.text);
        Menu.ExitGame();
        // ExitGame only sets Host.QuitRequested, so the test continues and can still load Intro.
        Assert.True(Host.QuitRequested);
        Menu.PlayGame(World.Intro);
        Host.Frame();
        Assert.Equal(World.Intro, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CharacterPickIsSavedAndReadBackAfterARestart()
    {
        MainMenu();
        // A fresh start reads MyCharacter as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("MyCharacter", -1));
        Find("Canvas").GetComponent<MenuController>().OnClickCharacterPick(2);
        Assert.Equal(2, PlayerInfo.PI.mySelectedCharacter);

        // Restarting with the same prefs folder keeps the saved pick of 2.
        World.Start(Host.PrefsFolder);
        MainMenu();
        Assert.Equal(2, PlayerInfo.PI.mySelectedCharacter);
    }
}
