// The player's scene pieces beyond the Player prefab, built as a scene holds them: the in-game
// menus (pause, controls help, a clicking button), the pause menu on the player's HUD, the attack
// cursor, the effects manager, a dropped healing orb and the local test rig of camera and mover.
using UnityEngine;
using UnityEngine.UI;

public static partial class World
{
    /// <summary>A canvas "Menus": PauseScript with its "PausePanel" and a Resume button (ClickSound), and ControlsPanel with "Controls" and "F1 Sidebar".</summary>
    public static PauseScript Menus()
    {
        GameObject canvas = UiNode("Menus");
        canvas.AddComponent<Canvas>();
        UiNode("Controls", canvas.transform);
        UiNode("F1 Sidebar", canvas.transform);
        canvas.AddComponent<ControlsPanel>();
        PauseScript pause = canvas.AddComponent<PauseScript>();
        pause.pausePanel = UiNode("PausePanel", canvas.transform);
        GameObject resume = UiNode("Resume", pause.pausePanel.transform);
        resume.AddComponent<Button>().onClick.AddListener(pause.ResumeGame);
        resume.AddComponent<AudioSource>();
        resume.AddComponent<ClickSound>().clickClip = Asset<AudioClip>("Click");
        return pause;
    }

    /// <summary>PauseMenu on the player's HUD canvas, placed as a scene does: its "Pause Menu" panel and a "Settings Panel" settings menu.</summary>
    public static PauseMenu PauseMenu(GameObject player)
    {
        PauseMenu menu = null;
        Host.Build(() =>
        {
            Transform canvas = player.transform.Find("Canvas");
            menu = canvas.gameObject.AddComponent<PauseMenu>();
            menu.pausePanel = canvas.Find("Pause Menu").gameObject;
            menu.settingsPanel = SettingsMenu(UiNode("Settings Panel", canvas)).gameObject;
        });
        return menu;
    }

    /// <summary>The scene's CursorController with its attack cursor; the scene's enemies (tag Enemy) are made Attackable.</summary>
    public static CursorController Cursors()
    {
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            enemy.AddComponent<Attackable>();
        }
        CursorController cursor = Node("CursorController").AddComponent<CursorController>();
        Set(cursor, "attackCursor", Asset<Texture2D>("AttackCursor"));
        return cursor;
    }

    /// <summary>The EffectsManager with a named particle system per effect; the player must be in the scene.</summary>
    public static EffectsManager Effects()
    {
        GameObject manager = Node("EffectsManager");
        ParticleSettings[] particles = { new ParticleSettings { particleName = "Heal" }, new ParticleSettings { particleName = "Rage" } };
        foreach (ParticleSettings effect in particles)
        {
            effect.particle = Node(effect.particleName, manager.transform).AddComponent<ParticleSystem>();
        }
        EffectsManager effects = manager.AddComponent<EffectsManager>();
        effects.particleList = particles;
        return effects;
    }

    /// <summary>A healing orb as an enemy drops it.</summary>
    public static GameObject HealingOrb(Vector3 position)
    {
        GameObject orb = Node("HealingOrb");
        orb.transform.position = position;
        Box(orb, Vector3.one, true);
        orb.AddComponent<HealingOrb>();
        return orb;
    }

    /// <summary>The local rig without the network: a camera with LocalCameraController and a "Player" with LocalCharacterMovement.</summary>
    public static GameObject LocalRig()
    {
        GameObject camera = Node("Main Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<LocalCameraController>();
        GameObject player = Node("Player", null, "Player");
        player.AddComponent<CharacterController>();
        player.AddComponent<LocalCharacterMovement>();
        return player;
    }
}
