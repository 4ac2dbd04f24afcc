// The world: quest NPCs, the PvP arena, teleports and doors, the party list and HUD,
// and the settings menu. A party is Hero's client played from the menu into Room0's town, joined
// by other clients through the Photon stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : Scene
{
    /// <summary>
    /// Runs the builder inside Host.Build and returns what it built. If the builder is never
    /// called, the result is default(T).
    /// </summary>
    static T Build<T>(Func<T> build)
    {
        T built = default;
        Host.Build(() => built = build());
        return built;
    }

    /// <summary>Builds into the town played offline, whose camera the avatars follow.</summary>
    static T Offline<T>(Func<T> build)
    {
        Host.LoadScene(World.Town);
        return Build(build);
    }

    /// <summary>
    /// Adds a PlayerNetManager on a new node, for offline tests that need the player list.
    /// </summary>
    static PlayerNetManager NetManager() => World.Node("PlayerNetManager").AddComponent<PlayerNetManager>();

    /// <summary>Hero logs in, creates Room0 and is taken to the town with an avatar.</summary>
    static GameObject Hero()
    {
        // Logs in as Hero and creates Room0. Creating the room is enough to reach the town with an
        // avatar, so the helper waits until a Player-tagged object exists and returns it.
        Host.LoadScene(World.MainMenu);
        PhotonNetwork.NickName = "Hero";
        PhotonNetwork.ConnectUsingSettings();
        Host.Frame();
        PhotonNetwork.CreateRoom("Room0");
        Host.RunUntil(() => GameObject.FindWithTag("Player") != null, 1);
        return GameObject.FindWithTag("Player");
    }

    /// <summary>Another client joins Room0, then spawns its avatar once it has the town.</summary>
    static GameObject Join(string nickName, Vector3 at, out RemoteClient client)
    {
        client = PhotonServer.Connect(nickName);
        client.JoinRoom("Room0");
        // One frame lets the join land before the remote avatar is spawned. Two more let the local
        // side see the new avatar.
        Host.Frame();
        GameObject avatar = client.Instantiate("Prefabs/Player_Prefab/Player", at, Quaternion.identity);
        Host.Frames(2);
        return avatar;
    }

    /// <summary>
    /// Moves the avatar to each spot in turn and runs four frames at each, so triggers see every
    /// enter and exit before the next spot.
    /// </summary>
    static void Move(GameObject avatar, params Vector3[] path)
    {
        foreach (Vector3 spot in path)
        {
            avatar.transform.position = spot;
            Host.Frames(4);
        }
    }

    /// <summary>
    /// Unlike PlayerTests.Press, no frame follows the release. The key-up is only seen on the next
    /// frame the test runs.
    /// </summary>
    static void Press(KeyCode key)
    {
        Host.SetKey(key, true);
        Host.Frame();
        Host.SetKey(key, false);
    }

    static int State(Component npc) => npc.GetComponent<Animator>().GetInteger("AnimationStates");

    [Fact]
    public void ArcherWalksItsSpotsInOrderWaitingAtEach()
    {
        Vector3 a = new Vector3(4, 0, 0), b = new Vector3(4, 0, 4);
        ArcherNPC archer = Build(() => World.Archer(Vector3.zero, a, b));
        // The times add up: at 1.2 s the archer heads to a in state 0, at 1.8 s to b in state 2,
        // and at 4.3 s back to a in state 0.
        foreach (var (seconds, spot, state) in new[] { (1.2f, a, 0), (0.6f, b, 2), (2.5f, a, 0) })
        {
            Host.Run(seconds);
            Assert.Equal((spot, state), (archer.npcNavMesh.destination, State(archer)));
        }
    }

    [Fact]
    public void ArcherHoldsStillFacingTheNearestPlayerInItsTrigger()
    {
        ArcherNPC archer = Offline(() => World.Archer(Vector3.zero, new Vector3(0, 0, 10)));
        // Players stand at distances 6 and 1 from the archer. It stops its nav agent and faces +x
        // toward the nearer one, and resumes walking once that one steps out to (5, 0, 0).
        Player(new Vector3(-6, 0, 0));
        GameObject near = Player(new Vector3(1, 0, 0));
        Host.Frames(4);
        Assert.False(archer.npcNavMesh.enabled);
        Assert.Equal(0, State(archer));
        Assert.True(archer.transform.forward.x > 0.95f);
        Move(near, new Vector3(5, 0, 0));
        Assert.True(archer.npcNavMesh.enabled);
    }

    [Fact]
    public void CalledArcherStopsFacesThePlayerAndCallsOncePerCall()
    {
        ArcherNPC archer = Offline(() => World.Archer(Vector3.zero, new Vector3(0, 0, 10)));
        Player(new Vector3(-8, 0, 0));
        QuestObject quest = archer.GetComponent<QuestObject>();
        // Setting wasCalled stops the archer and turns it toward the player at -x. Over 30 frames
        // the calling clip plays only once. Clearing the flag frees the agent, and setting it
        // again plays the clip a second time.
        quest.wasCalled = true;
        Host.Frames(30);
        Assert.Equal(1, State(archer));
        Assert.True(archer.npcNavMesh.isStopped);
        Assert.True(archer.transform.forward.x < -0.99f);
        Assert.Single(archer.npcSound.played, p => p.clip == archer.callingClip);
        quest.wasCalled = false;
        Host.Frame();
        Assert.False(archer.npcNavMesh.isStopped);
        quest.wasCalled = true;
        Host.Frame();
        Assert.Equal(2, archer.npcSound.played.Count(p => p.clip == archer.callingClip));
    }

    [Fact]
    public void KnightCallsOnlyWhileItHasAQuestToGive()
    {
        KnighNPC knight = Build(() => World.Knight(Vector3.zero));
        // questToGive true must give state 1 and false must give state 0, each after one frame.
        foreach (int state in new[] { 1, 0 })
        {
            knight.GetComponent<QuestObject>().questToGive = state == 1;
            Host.Frame();
            Assert.Equal(state, State(knight));
        }
    }

    [Fact]
    public void TwoCheckedInPlayersStartTheArenaAndFightNumbered()
    {
        GameObject hero = Hero();
        GameObject bob = Join("Bob", World.CheckIn, out _);
        ArenaNPC arena = Build(World.Arena);
        // Hero stands on check-in while Bob, who spawned on check-in, waits at the master. Hero
        // presses E away from the master, which keeps the arena NPC active with no canvas shown.
        Move(hero, World.CheckIn);
        Move(bob, World.ArenaMaster);
        Press(KeyCode.E);
        Assert.True(arena.gameObject.activeSelf && !arena.canvas.activeSelf);
        Move(hero, World.ArenaMaster);
        // Both avatars have crossed check-in, so the detection list holds two and both are tagged
        // ArenaCheckedIn.
        Assert.Equal(2, arena.playerDetection.GetComponent<PlayerDetection>().Players.Count);
        Assert.Equal(("ArenaCheckedIn", "ArenaCheckedIn"), (hero.tag, bob.tag));
        Assert.True(arena.enoughPlayers.activeSelf && !arena.notEnoughPlayers.activeSelf);
        // At the master, E starts the fight: the NPC and the portal are hidden, and the arena
        // audio and the PvP collider are on.
        Press(KeyCode.E);
        Assert.False(arena.gameObject.activeSelf || arena.portalObject.activeSelf);
        Assert.True(arena.ArenaAudio.activeSelf && arena.pvpColliderActive.enabled);
        // Stepping onto the PvP floor from the origin numbers the players in arrival order, Hero
        // PvP1 and Bob PvP2. Hero leaving the floor gets Player back, and Bob is renumbered to
        // PvP1.
        Move(hero, Vector3.zero, World.PvPFloor);
        Move(bob, Vector3.zero, World.PvPFloor);
        Assert.Equal(("PvP1", "PvP2"), (hero.tag, bob.tag));
        Move(hero, Vector3.zero);
        Assert.Equal(("Player", "PvP1"), (hero.tag, bob.tag));
    }

    [Fact]
    public void ArenaWaitsForASecondCheckedInPlayerThenStartsOffline()
    {
        ArenaNPC arena = Offline(World.Arena);
        arena.playerDetection.GetComponent<PlayerDetection>().addToList = true;
        GameObject crate = World.Node("Crate", null, "Enemy");
        World.Box(crate, Vector3.one, false);
        // With addToList on, a crate tagged Enemy keeps its tag both on check-in and back at the
        // origin.
        Move(crate, World.CheckIn);
        Assert.Equal("Enemy", crate.tag);
        Move(crate, Vector3.zero);
        Assert.Equal("Enemy", crate.tag);
        GameObject hero = Player(World.ArenaMaster);
        Host.Frames(4);
        // With one player only, E shows the not-enough message. Stepping away closes the canvas,
        // keeps the Player tag and leaves the list empty.
        Press(KeyCode.E);
        Assert.True(arena.notEnoughPlayers.activeSelf && !arena.enoughPlayers.activeSelf && arena.gameObject.activeSelf);
        Move(hero, Vector3.zero);
        Assert.False(arena.canvas.activeSelf);
        Assert.Equal("Player", hero.tag);
        Assert.Empty(arena.playerDetection.GetComponent<PlayerDetection>().Players);
        // After a second player spawns on check-in and Hero returns to the master, there are
        // enough players. E then starts the fight without showing the portal.
        Player(World.CheckIn);
        Move(hero, World.ArenaMaster);
        Assert.True(arena.enoughPlayers.activeSelf);
        Press(KeyCode.E);
        Assert.True(arena.ArenaAudio.activeSelf && arena.pvpColliderActive.enabled && !arena.portalObject.activeSelf);
    }

    // Players with stats are numbered as they step on, four teams at most, and only a fighter
    // leaving renumbers them
    [Fact]
    public void PvPFloorNumbersUpToFourPlayersWithStatsInTheOrderTheyCome()
    {
        ArenaNPC arena = Offline(World.Arena);
        arena.pvpColliderActive.enabled = true;
        GameObject[] fighters = Enumerable.Range(0, 6).Select(_ => Player()).ToArray();
        fighters[0].tag = "Enemy";
        fighters[1].tag = "ArenaCheckedIn";
        GameObject decoy = World.Node("Decoy", null, "Player");
        decoy.transform.position = World.PvPFloor;
        World.Box(decoy, Vector3.one, false);
        decoy.AddComponent<Rigidbody>();
        // Arrival order is 0, 1, 5, 4, 3, 2. Fighter 0 stays Enemy, fighter 1 becomes PvP1,
        // fighters 5, 4 and 3 take PvP2 to PvP4, and fighter 2 arrives with all four numbers taken
        // and stays Player.
        foreach (int i in new[] { 0, 1, 5, 4, 3, 2 })
        {
            Move(fighters[i], World.PvPFloor);
        }
        string[] teams = { "Enemy", "PvP1", "Player", "PvP4", "PvP3", "PvP2", "Player" };
        Assert.Equal(teams, fighters.Append(decoy).Select(f => f.tag));
        // The decoy has no PlayerStats, so its leaving renumbers nothing.
        Move(decoy, Vector3.zero);
        Assert.Equal(teams, fighters.Append(decoy).Select(f => f.tag));
        // Fighter 1 leaving renumbers the fighters still on the floor as PvP1 to PvP4, in the
        // order 2, 3, 4, 5.
        Move(fighters[1], Vector3.zero);
        Assert.Equal(new[] { "Enemy", "Player", "PvP1", "PvP2", "PvP3", "PvP4" }, fighters.Select(f => f.tag));
    }

    [Fact]
    public void PortalShowsForAPlayerAndMovesAvatarsFadingOnlyOurs()
    {
        GameObject hero = Hero();
        GameObject bob = Join("Bob", new Vector3(0, 0, -5), out _);
        Vector3 portal = new Vector3(-20, 0, 0), exit = new Vector3(-20, 0, 30);
        Teleporter teleporter = Build(() => World.Teleport(portal, exit));
        Host.Frame();
        // The portal stays hidden until our player comes within 4 units of it. Bob stepping in is
        // moved to the exit without the fade; our player stepping in is moved and sets the fade
        // flag.
        Assert.False(teleporter.gameObject.activeSelf);
        Move(hero, portal - new Vector3(0, 0, 4));
        Assert.True(teleporter.gameObject.activeSelf);
        Move(bob, portal);
        Assert.Equal(exit, bob.transform.position);
        Assert.False(teleporter.fadeScript.animator.GetBool("PortalFade"));
        Move(hero, portal);
        Assert.Equal(exit, hero.transform.position);
        Assert.True(teleporter.fadeScript.animator.GetBool("PortalFade"));
    }

    [Theory]
    [InlineData("Invisible", true)]
    [InlineData("PvP4", true)]
    [InlineData("Enemy", false)]
    public void PortalTakesOnlyPlayerTags(string tag, bool moved)
    {
        Vector3 portal = new Vector3(-20, 0, 0), exit = new Vector3(-20, 0, 30);
        Teleporter teleporter = Offline(() => { NetManager(); return World.Teleport(portal, exit); });
        GameObject player = Player(portal - new Vector3(0, 0, 4));
        Host.Frames(4);
        // The tag is changed after the four frames at the approach spot, once the portal is
        // showing. Invisible and PvP4 are carried to the exit; Enemy is not.
        player.tag = tag;
        Move(player, portal);
        Assert.Equal(moved, player.transform.position == exit);
    }

    [Theory]
    [InlineData("Player", true)]
    [InlineData("Enemy", false)]
    public void DoorPromptShowsWhileAPlayerStaysInside(string tag, bool shown)
    {
        LoadLevel door = Offline(() => World.Door(new Vector3(0, 0, -20)));
        GameObject prompt = door.guiObject;
        Assert.False(prompt.activeSelf);
        // The prompt shows only while a Player-tagged object stays inside the door area, and hides
        // when that object moves to the origin.
        GameObject visitor = Player(new Vector3(0, 0, -20));
        visitor.tag = tag;
        Host.Frames(4);
        Assert.Equal(shown, prompt.activeSelf);
        Move(visitor, Vector3.zero);
        Assert.False(prompt.activeSelf);
    }

    [Fact]
    public void PartyListIsSortedByActorAndNamedAfterIt()
    {
        GameObject hero = Hero();
        GameObject bob = Join("Bob", new Vector3(0, 0, -5), out _);
        // Hero, the room's creator, is listed first as Player1, and Bob as Player2. Tagging Hero
        // ArenaCheckedIn just before does not drop him from the list in a room.
        hero.tag = "ArenaCheckedIn";
        PlayerNetManager list = PlayerNetManager.PNM;
        Assert.Equal("Hero", list.GetmeTheNickname());
        Assert.Equal(new[] { hero, bob }, list.PlayersConnected);
        Assert.Equal(new[] { "Player1", "Player2" }, list.PlayersConnected.Select(p => p.name));
        Assert.Same(hero, list.GetmeTheLocalPlayer());
        Assert.Equal(0, list.GetLocalPlayerIndex());
    }

    [Fact]
    public void NewestNetManagerReplacesTheOneKeptAcrossScenes()
    {
        Hero();
        PlayerNetManager first = PlayerNetManager.PNM;
        // Assert.True on a Unity object uses its bool conversion, which turns false once the
        // object is destroyed. Loading the main menu destroys the first manager, and a new one
        // becomes PNM.
        Assert.True(first);
        Host.LoadScene(World.MainMenu);
        Host.Frame();
        Assert.False(first);
        Assert.True(PlayerNetManager.PNM);
    }

    [Fact]
    public void OfflineListHoldsThePlayerTaggedAvatarsAsTheyAre()
    {
        PlayerNetManager list = Offline(NetManager);
        // Offline there is no nickname and no local player, and the index is 0. Only Player-tagged
        // avatars are listed, so the ArenaCheckedIn one is left out, and names stay as spawned.
        Assert.Null(list.GetmeTheNickname());
        Assert.Null(list.GetmeTheLocalPlayer());
        Assert.Equal(0, list.GetLocalPlayerIndex());
        GameObject player = Player();
        Player().tag = "ArenaCheckedIn";
        Host.Frame();
        Assert.Equal(new[] { player }, list.PlayersConnected);
        Assert.Equal("Player(Clone)", player.name);
    }

    [Fact]
    public void PartyHudShowsEachListedPlayersNameAndHealth()
    {
        GameObject hero = Hero();
        GameObject bob = Join("Bob", new Vector3(0, 0, -5), out _);
        PartySystemNew panel = Build(World.PartyPanel);
        // Bob at 40 HP shows 0.4 on the panel's bar, 40 of 100. Two of the four slots show, one
        // for each player, on both the HUD and the panel.
        bob.GetComponent<PlayerStats>().currentHP = 40;
        Host.Frame();
        PartySystem hud = hero.GetComponent<PartySystem>();
        bool[] shown = { true, true, false, false };
        Assert.Equal(shown, hud.PlayersPortrait.Select(p => p.gameObject.activeSelf));
        Assert.Equal(new[] { "Hero", "Bob" }, hud.nicknames.Take(2).Select(t => t.text));
        // Hero's own health bar is bound to portrait slot 0.
        Assert.Same(hud.PortraitHPBar[0], hero.GetComponent<HealthBarScript>().healthSlider);
        Assert.Equal(shown, panel.transform.Cast<Transform>().Select(s => s.gameObject.activeSelf));
        Assert.Equal(new[] { "Hero", "Bob" }, World.Get<List<Text>>(panel, "PartyNickNames").Take(2).Select(t => t.text));
        Assert.Equal(new[] { 1f, 0.4f }, World.Get<List<Image>>(panel, "hpBar").Take(2).Select(i => i.fillAmount));
        Assert.Equal("Bob", GameObject.Find("PlayerNickName").GetComponent<Text>().text);
    }

    [Fact]
    public void PartyRebindsBarsAndHidesSlotsAsPlayersComeAndGo()
    {
        GameObject hero = Hero();
        GameObject bob = Join("Bob", new Vector3(0, 0, -5), out RemoteClient bobClient);
        PartySystemNew panel = Build(World.PartyPanel);
        Join("Cid", new Vector3(0, 0, 5), out RemoteClient cid);
        PartySystem hud = hero.GetComponent<PartySystem>();
        // Before anyone leaves, Bob, second in the list, is bound to slot 1.
        Assert.Same(hud.PortraitHPBar[1], bob.GetComponent<HealthBarScript>().healthSlider);
        // After Bob leaves, Cid moves up to the second slot. After Cid leaves, only Hero's slot
        // shows and the nickname text reads Hero.
        bobClient.LeaveRoom();
        Host.Frames(2);
        Assert.Equal(new[] { true, true, false, false }, hud.PlayersPortrait.Select(p => p.gameObject.activeSelf));
        Assert.Equal(new[] { "Hero", "Cid" }, hud.nicknames.Take(2).Select(t => t.text));
        cid.LeaveRoom();
        Host.Frames(2);
        Assert.Equal(new[] { true, false, false, false }, hud.PlayersPortrait.Select(p => p.gameObject.activeSelf));
        Assert.Equal(new[] { true, false }, panel.transform.Cast<Transform>().Take(2).Select(s => s.gameObject.activeSelf));
        Assert.Equal("Hero", GameObject.Find("PlayerNickName").GetComponent<Text>().text);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void HudShowsOnlyTheListedPlayerAloneInARoomNoneOfflineAndBindsSlotZero(bool inRoom)
    {
        // Alone in a room, the single slot shows; offline, no slot shows. In both cases slot 0's
        // bar is bound to the player.
        GameObject player = inRoom ? Hero() : Offline(() => { NetManager(); return Player(); });
        Host.Frame();
        PartySystem hud = player.GetComponent<PartySystem>();
        Assert.Equal(new[] { inRoom, false, false, false }, hud.PlayersPortrait.Select(p => p.gameObject.activeSelf));
        Assert.Same(hud.PortraitHPBar[0], player.GetComponent<HealthBarScript>().healthSlider);
    }

    static SettingsScript OpenSettings()
    {
        // Opens the panel through the menu canvas's SceneChange, then finds the panel by name
        // after one frame.
        GameObject.Find("Canvas").GetComponent<SceneChange>().OpenSettingPanel();
        Host.Frame();
        return GameObject.Find("SettingsPanel").GetComponent<SettingsScript>();
    }

    [Fact]
    public void SettingsMenuAppliesResolutionMusicAndFullscreen()
    {
        Host.LoadScene(World.MainMenu);
        SettingsScript settings = OpenSettings();
        Dropdown dropdown = settings.resolutionDropdown;
        // The dropdown lists every screen resolution as text and starts on 1920 x 1080 @ 60Hz.
        Assert.Equal(Screen.resolutions.Select(r => r.ToString()), dropdown.options.Select(o => o.text));
        Assert.Equal("1920 x 1080 @ 60Hz", dropdown.captionText.text);
        SavedSettings saved = GameObject.Find("Save Settings").GetComponent<SavedSettings>();
        // Applying before resolutionApplied is set leaves resolutionSaved at its blank value.
        settings.applyButton.onClick.Invoke();
        Assert.Equal(" ", saved.resolutionSaved);
        // Option 0 is 1280 x 720. Applying with the flag set changes the screen, saves the text
        // and both sizes, and clears the flag.
        dropdown.value = 0;
        saved.resolutionApplied = true;
        settings.applyButton.onClick.Invoke();
        Host.Frame();
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        Assert.Equal(("1280 x 720 @ 60Hz", 1280, 720, false), (saved.resolutionSaved, saved.width, saved.height, saved.resolutionApplied));
        // The music slider at -40 gives a music volume of 0.5 and stores -40 on the net manager.
        // Turning fullscreen off takes effect after one frame.
        settings.MusicSlider.value = -40;
        settings.ChangeFullscreen(false);
        Host.Frame();
        Assert.Equal(0.5f, settings.audioSourceMusic.volume);
        Assert.Equal(-40f, PlayerNetManager.PNM.musicValue);
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void NewSettingsMenuRestoresSavedResolutionAndNetManagerVolumes()
    {
        Host.LoadScene(World.MainMenu);
        // Values stored before the panel opens are applied on opening. The screen becomes 1600 x
        // 900, and the sliders take -40 and -20.
        GameObject.Find("Save Settings").GetComponent<SavedSettings>().resolutionSaved = "1600 x 900 @ 60Hz";
        PlayerNetManager.PNM.musicValue = -40;
        PlayerNetManager.PNM.SFXValue = -20;
        SettingsScript settings = OpenSettings();
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
        Assert.Equal("1600 x 900 @ 60Hz", settings.resolutionDropdown.captionText.text);
        Assert.Equal((-40f, -20f), (settings.MusicSlider.value, settings.SFXSlider.value));
        Assert.Equal((0.5f, 1f), (settings.audioSourceMusic.volume, settings.audioSourceSFX.volume));
    }

    [Fact]
    public void ResolutionAppliedInTheMenuIsShownAndKeptByThePauseMenusSettingsInTheTown()
    {
        Host.LoadScene(World.MainMenu);
        SettingsScript settings = OpenSettings();
        // Option 1 is 1600 x 900. The pause menu's settings panel in the town shows and keeps it,
        // and choosing option 0 there saves 1280 x 720 on the Save Settings object, still found by
        // name after the move to the town.
        settings.resolutionDropdown.value = 1;
        settings.applyButton.onClick.Invoke();
        PauseMenu pause = World.PauseMenu(Hero());
        Host.Frame();
        pause.settingsPanel.SetActive(true);
        Host.Frame();
        settings = pause.settingsPanel.GetComponent<SettingsScript>();
        Assert.Equal("1600 x 900 @ 60Hz", settings.resolutionDropdown.captionText.text);
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
        settings.resolutionDropdown.value = 0;
        settings.applyButton.onClick.Invoke();
        Assert.Equal("1280 x 720 @ 60Hz", GameObject.Find("Save Settings").GetComponent<SavedSettings>().resolutionSaved);
    }

    [Theory]
    [InlineData("SFX", 0.75f)]
    [InlineData("Music", 1f)]
    public void SfxSliderSetsVolumeUnlessRoutedToMusic(string group, float volume)
    {
        Host.LoadScene(World.MainMenu);
        SettingsScript settings = OpenSettings();
        // The mixer group's name decides the effect. Named SFX, a slider value of -20 gives a
        // volume of 0.75; named Music, the SFX volume stays at 1.
        settings.mixerGroup.name = group;
        settings.SFXSlider.value = -20;
        Assert.Equal(volume, settings.audioSourceSFX.volume);
    }
}
