// The world's places beyond the town's core, built as the scenes and prefabs hold them: the quest
// NPCs, the PvP arena, teleports and doors, the party HUD and party panel, and the settings menu.
// Call the scene builders inside Host.Build, so that Awake sees the inspector values.
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class World
{
    /// <summary>The arena's check-in area, the spot at its master NPC (inside the area too) and its fighting floor.</summary>
    public static readonly Vector3 CheckIn = new Vector3(20, 0, 0), ArenaMaster = new Vector3(20, 0, 4.2f), PvPFloor = new Vector3(20, 0, 20);

    static Transform Spot(string name, Vector3 position)
    {
        Transform spot = Node(name).transform;
        spot.position = position;
        return spot;
    }

    /// <summary>An archer NPC with its quest, talk trigger and calling sound, patrolling the given spots.</summary>
    public static ArcherNPC Archer(Vector3 position, params Vector3[] spots)
    {
        GameObject npc = Spot("ArcherNPC", position).gameObject;
        npc.AddComponent<Animator>();
        npc.AddComponent<QuestObject>();
        ArcherNPC archer = npc.AddComponent<ArcherNPC>();
        archer.npcNavMesh = npc.AddComponent<NavMeshAgent>();
        archer.npcSound = npc.AddComponent<AudioSource>();
        archer.npcClip = Asset<AudioClip>("ArcherGreeting");
        archer.callingClip = Asset<AudioClip>("ArcherCalling");
        archer.startWaitTime = 1;
        archer.interactionBox = Box(npc, new Vector3(4, 2, 4), true, new Vector3(0, 1, 0));
        archer.moveSpots = spots.Select((s, i) => Spot("MoveSpot" + i, s)).ToArray();
        return archer;
    }

    public static KnighNPC Knight(Vector3 position)
    {
        GameObject npc = Spot("KnightNPC", position).gameObject;
        npc.AddComponent<QuestObject>();
        KnighNPC knight = npc.AddComponent<KnighNPC>();
        knight.knightNpcAnimator = npc.AddComponent<Animator>();
        return knight;
    }

    /// <summary>
    /// The PvP arena: the check-in area (PlayerDetection), the arena master beside it with its
    /// prompts, portal and music, and the fighting floor whose trigger the start switches on.
    /// </summary>
    public static ArenaNPC Arena()
    {
        GameObject checkIn = Spot("ArenaCheckIn", CheckIn).gameObject;
        Box(checkIn, new Vector3(8, 2, 8), true, new Vector3(0, 1, 0));
        checkIn.AddComponent<PlayerDetection>();
        GameObject floor = Spot("PvPArena", PvPFloor).gameObject;
        floor.AddComponent<PvPArena>();

        GameObject npc = Spot("ArenaNPC", CheckIn + new Vector3(0, 0, 5)).gameObject;
        npc.AddComponent<PhotonView>();
        Box(npc, new Vector3(2, 2, 1.9f), true, new Vector3(0, 1, 0));
        ArenaNPC arena = npc.AddComponent<ArenaNPC>();
        arena.playerDetection = checkIn;
        arena.pvpColliderActive = Box(floor, new Vector3(10, 2, 10), true, new Vector3(0, 1, 0));
        arena.pvpColliderActive.enabled = false;
        arena.ArenaAudio = Node("ArenaAudio");
        arena.ArenaAudio.AddComponent<AudioSource>().clip = Asset<AudioClip>("ArenaMusic");
        arena.ArenaAudio.SetActive(false);
        arena.portalObject = Spot("ArenaPortal", CheckIn + new Vector3(0, 0, 8)).gameObject;
        arena.canvas = UiNode("ArenaCanvas");
        arena.canvas.AddComponent<Canvas>();
        arena.enoughPlayers = Label("EnoughPlayers", arena.canvas.transform, "Press E to start the arena").gameObject;
        arena.notEnoughPlayers = Label("NotEnoughPlayers", arena.canvas.transform, "Not enough players").gameObject;
        arena.canvas.SetActive(false);
        return arena;
    }

    /// <summary>A portal to exit, with its portal fade, and the plate 4 m before it whose TeleportTrigger shows it.</summary>
    public static Teleporter Teleport(Vector3 position, Vector3 exit)
    {
        GameObject fade = UiNode("PortalFade");
        FadeScript fadeScript = fade.AddComponent<FadeScript>();
        fadeScript.animator = fade.AddComponent<Animator>();
        GameObject portal = Spot("Teleport", position).gameObject;
        Box(portal, new Vector3(2, 2, 2), true, new Vector3(0, 1, 0));
        Teleporter teleporter = portal.AddComponent<Teleporter>();
        teleporter.teleportLocation = Spot("TeleportLocation", exit);
        teleporter.fadeScript = fadeScript;
        teleporter.transitionAnim = fadeScript.animator;
        GameObject plate = Spot("TeleportTrigger", position - new Vector3(0, 0, 4)).gameObject;
        Box(plate, new Vector3(2, 2, 2), true, new Vector3(0, 1, 0));
        plate.AddComponent<TeleportTrigger>().teleport = portal;
        return teleporter;
    }

    /// <summary>A door to another map and the "Enter" prompt it shows.</summary>
    public static LoadLevel Door(Vector3 position)
    {
        GameObject canvas = UiNode("DoorCanvas");
        canvas.AddComponent<Canvas>();
        Label("Enter", canvas.transform, "Enter");
        GameObject door = Spot("Door", position).gameObject;
        Box(door, new Vector3(3, 2, 3), true, new Vector3(0, 1, 0));
        LoadLevel level = door.AddComponent<LoadLevel>();
        level.levelToLoad = 1;
        return level;
    }

    /// <summary>
    /// The HUD's party panel "PartySystem" in the shape PartySystem.Start reads: four shown slots,
    /// each a portrait with its frame, nickname, class icon and HP bar (HP/Mask/Fill).
    /// </summary>
    static void PartyHud(Transform canvas, PartySystem party)
    {
        GameObject panel = UiNode("PartySystem", canvas);
        party.PartyUI = panel.AddComponent<Image>();
        for (int i = 0; i < 4; i++)
        {
            GameObject slot = UiNode("Member" + (i + 1), panel.transform);
            slot.SetActive(false);
            party.PlayersPortrait[i] = slot.AddComponent<Image>();
            UiNode("Frame", slot.transform).AddComponent<Image>();
            party.nicknames[i] = Label("NickName", slot.transform, "Player");
            UiNode("ClassIcon", slot.transform).AddComponent<Image>();
            GameObject mask = UiNode("Mask", UiNode("HP", slot.transform).transform);
            party.PortraitHPBar[i] = UiNode("Fill", mask.transform).AddComponent<Image>();
        }
    }

    /// <summary>
    /// The party panel (PartySystemNew): four hidden slots of nickname and HP bar, and the
    /// PlayerNickName label. It needs PlayerNetManager.PNM when it wakes.
    /// </summary>
    public static PartySystemNew PartyPanel()
    {
        GameObject canvas = UiNode("PartyCanvas");
        canvas.AddComponent<Canvas>();
        GameObject panel = UiNode("PartyPanel", canvas.transform);
        List<Text> names = new List<Text>();
        List<Image> bars = new List<Image>();
        for (int i = 0; i < 4; i++)
        {
            GameObject slot = UiNode("Member" + (i + 1), panel.transform);
            slot.AddComponent<Image>();
            names.Add(Label("NickName", slot.transform));
            bars.Add(UiNode("HP", slot.transform).AddComponent<Image>());
            slot.SetActive(false);
        }
        PartySystemNew party = panel.AddComponent<PartySystemNew>();
        Set(party, "PartyNickNames", names);
        Set(party, "hpBar", bars);
        Label("PlayerNickName", canvas.transform).gameObject.AddComponent<PlayerNickName>();
        return party;
    }

    static Slider VolumeSlider(string name, Transform parent)
    {
        Slider slider = UiNode(name, parent).AddComponent<Slider>();
        slider.minValue = -80;
        slider.maxValue = 0;
        return slider;
    }

    /// <summary>
    /// The settings menu on its panel: music and SFX sliders (-80..0), the resolution dropdown with
    /// Apply, and the audio they set. The music slider and Apply call it as their inspector events.
    /// </summary>
    public static SettingsScript SettingsMenu(GameObject panel)
    {
        SettingsScript settings = panel.AddComponent<SettingsScript>();
        settings.audioSourceMusic = Node("Music", panel.transform).AddComponent<AudioSource>();
        settings.audioSourceSFX = Node("SFX", panel.transform).AddComponent<AudioSource>();
        settings.mixerGroup = Asset<AudioMixerGroup>("SFX");
        settings.MusicSlider = VolumeSlider("MusicSlider", panel.transform);
        settings.MusicSlider.onValueChanged.AddListener(settings.ChangeMusicVolume);
        settings.SFXSlider = VolumeSlider("SFXSlider", panel.transform);
        settings.resolutionDropdown = UiNode("ResolutionDropdown", panel.transform).AddComponent<Dropdown>();
        settings.resolutionDropdown.captionText = Label("Label", settings.resolutionDropdown.transform);
        settings.applyButton = UiNode("Apply", panel.transform).AddComponent<Button>();
        settings.applyButton.onClick.AddListener(settings.ChangeResolution);
        return settings;
    }
}
