// The player's moves, attacks, classes, abilities, health, cameras, effects and menus on the
// game's Player prefab in the town, input through the host.
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : Scene
{
    /// <summary>
    /// Loads the town, places a player prefab at (10, 0, -10) and steps one frame, so the avatar
    /// has been through the engine loop once before any test reads it or sends input.
    /// </summary>
    static GameObject PlayerInTown()
    {
        Host.LoadScene(World.Town);
        GameObject player = Player(new Vector3(10, 0, -10));
        Host.Frame();
        return player;
    }

    /// <summary>
    /// Holds the button for one frame and releases it for one frame, so two calls in a row make two
    /// separate presses rather than one held button.
    /// </summary>
    static void Press(string button)
    {
        Host.SetButton(button, true);
        Host.Frame();
        Host.SetButton(button, false);
        Host.Frame();
    }

    /// <summary>
    /// Same two-frame press and release as above, for a keyboard key.
    /// </summary>
    static void Press(KeyCode key)
    {
        Host.SetKey(key, true);
        Host.Frame();
        Host.SetKey(key, false);
        Host.Frame();
    }

    /// <summary>
    /// Presses ChangeWeapon once per step from the starting class 0. With three classes, Class(2)
    /// selects index 2 and Class(0) leaves class 0. It only gives the right class on a freshly
    /// created player.
    /// </summary>
    static void Class(int weapon)
    {
        for (int i = 0; i < weapon; i++)
        {
            Press("ChangeWeapon");
        }
    }

    /// <summary>
    /// Finds a cooldown image on the player's canvas by child path, for example "Canvas/Cooldown
    /// Overlay (Dash)" or "Canvas/Cooldown Overlay 3". A wrong name makes Find return null, and
    /// GetComponent then fails with a null reference.
    /// </summary>
    static Image Overlay(GameObject player, string name) => player.transform.Find("Canvas/Cooldown Overlay " + name).GetComponent<Image>();
    /// <summary>
    /// Counts the active objects in the scene with exactly this name, such as the spawned
    /// "Echo(Clone)" copies. FindObjectsOfType skips inactive objects.
    /// </summary>
    static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    [Fact]
    public void DashRollsWithEchoesAtTheHipsAndComesBackAfterItsCooldown()
    {
        GameObject player = PlayerInTown();
        PlayerController controller = player.GetComponent<PlayerController>();
        EchoEffect echo = player.GetComponent<EchoEffect>();
        // One press starts the roll. Dash becomes unavailable, the Roll animator flag and the echo
        // trail switch on, and the dash overlay starts filling.
        Press("Dash");
        Assert.False(controller.canDash);
        Assert.True(controller.anim.GetBool("Roll"));
        Assert.True(echo.enabled);
        Assert.True(Overlay(player, "(Dash)").fillAmount > 0);
        // After 0.45 s the trail has left at least four echo copies. The copy that Find returns
        // must sit exactly at the hip transform.
        Host.Run(0.45f);
        Assert.True(Count("Echo(Clone)") >= 4);
        Assert.Equal(echo.hipPos.position, GameObject.Find("Echo(Clone)").transform.position);
        // By 0.65 s after the press, plus the press frames, the trail is off again.
        Host.Run(0.2f);
        Assert.False(echo.enabled);
        // A second press during the cooldown must not start a new roll. After another 0.5 s the
        // trail is still off and dash is still unavailable.
        Press("Dash");
        Host.Run(0.5f);
        Assert.False(echo.enabled);
        Assert.False(controller.canDash);
        // About 2.15 s after the first press, not counting press frames, the cooldown has ended.
        // Dash is back, no echo copies remain and the overlay is empty.
        Host.Run(1f);
        Assert.True(controller.canDash);
        Assert.Equal(0, Count("Echo(Clone)"));
        Assert.Equal(0, Overlay(player, "(Dash)").fillAmount);
    }

    [Fact]
    public void ADashCarriesThePlayerFurtherThanAWalkOfTheSameTime()
    {
        Transform player = PlayerInTown().transform;
        // Vertical stays at 1 for the whole test, so both the walk and the dash move along +z.
        Host.SetAxis("Vertical", 1);
        float start = player.position.z;
        Host.Run(0.5f);
        // The distance walked in the first 0.5 s is the baseline for the dash.
        float walked = player.position.z - start;
        start = player.position.z;
        Press("Dash");
        // Press has already run two frames. At the 1/60 s frame the test assumes, subtracting 2/60
        // s makes the dash phase last 0.5 s in total, the same as the walk.
        Host.Run(0.5f - 2 / 60f);
        // The dash must beat the walk by more than 3 units. On failure the message reports both
        // distances.
        Assert.True(player.position.z - start > walked + 3, walked + " walking, " + (player.position.z - start) + " dashing");
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void AttackSwingsTheActiveClassUntilTheClipReleasesIt(int weapon)
    {
        GameObject player = PlayerInTown();
        PlayerController controller = player.GetComponent<PlayerController>();
        Class(weapon);
        // Each class has its own weapon model. The script on that model carries the attackFlag
        // that World.Get reads by name.
        GameObject model = player.GetComponent<PlayerCombat>().weapons[weapon].weaponModels;
        Press("Attack");
        Assert.Equal(1, controller.anim.GetInteger("Attack"));
        Assert.True(controller.actionFlag);
        Assert.True(World.Get<bool>(model.GetComponent<MonoBehaviour>(), "attackFlag"));
        // Sending stopAttack to the model plays the part of the swing clip's end. It must reset
        // the Attack integer to 0 and clear the action flag.
        model.SendMessage("stopAttack");
        Assert.Equal(0, controller.anim.GetInteger("Attack"));
        Assert.False(controller.actionFlag);
    }

    [Fact]
    public void AnUnreleasedAttackFreesItselfAfterTwoSeconds()
    {
        PlayerController controller = PlayerInTown().GetComponent<PlayerController>();
        Press("Attack");
        // Nothing sends stopAttack here. The attack must still hold the action flag at 1.9 s and
        // must have freed itself by 2.1 s; the press frames add a little to both marks.
        Host.Run(1.9f);
        Assert.True(controller.actionFlag);
        Host.Run(0.2f);
        Assert.False(controller.actionFlag);
        Assert.Equal(0, controller.anim.GetInteger("Attack"));
    }

    [Fact]
    public void ChangeWeaponCyclesTheClassesTheirModelsAndActionBars()
    {
        GameObject player = PlayerInTown();
        PlayerController controller = player.GetComponent<PlayerController>();
        PlayerCombat combat = player.GetComponent<PlayerCombat>();
        GameObject[] bars = { controller.warriorBar, controller.mageBar, controller.rogueBar };
        for (int press = 1; press <= 3; press++)
        {
            // A normal press holds the key for several frames.
            Host.SetButton("ChangeWeapon", true);
            Host.Frames(6);
            Host.SetButton("ChangeWeapon", false);
            Host.Frame();
            // Counting from class 0, press 1 gives class 1, press 2 gives class 2, and press 3
            // wraps back to 0 through modulo 3.
            int weapon = press % 3;
            Assert.Equal(weapon, controller.activeWeapon);
            Assert.Same(combat.weapons[weapon], combat.currentWeapon);
            // Only the active index has its weapon model and its action bar shown; the other two
            // are hidden.
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(i == weapon, combat.weapons[i].weaponModels.activeSelf);
                Assert.Equal(i == weapon, bars[i].activeSelf);
            }
        }
    }

    [Theory]
    [InlineData(1, "Ability3", 2)]
    [InlineData(2, "Ability2", 1)]
    public void AbilityCastsLocksAndFillsItsOverlayThenCastsAgainAfterItsCooldown(int weapon, string button, int index)
    {
        GameObject player = PlayerInTown();
        PlayerController controller = player.GetComponent<PlayerController>();
        Class(weapon);
        Ability ability = player.GetComponent<PlayerCombat>().currentWeapon.weaponAbilities[index];
        // Ability slots count from 0 but overlays are named from 1, so slot index 2 uses "Cooldown
        // Overlay 3".
        Image overlay = Overlay(player, (index + 1).ToString());
        // The ability button only selects the slot. UseAbility is what casts it.
        Press(button);
        Assert.Equal(index, controller.activeAbility);
        // UseAbility is held for exactly one frame, and the release gets no frame of its own, so
        // the checks below see the state right after the casting frame.
        Host.SetButton("UseAbility", true);
        Host.Frame();
        Host.SetButton("UseAbility", false);
        // The animator's Ability integer is the slot index plus one, for example 3 for index 2; 0
        // means no ability.
        Assert.Equal(index + 1, controller.anim.GetInteger("Ability"));
        Assert.True(controller.controllerLock && controller.actionFlag && ability.abilityActive);
        // After 2.1 s the lock and the action flag are released and the animator is back to 0, but
        // the ability is still cooling down.
        Host.Run(2.1f);
        Assert.False(controller.controllerLock || controller.actionFlag);
        Assert.Equal(0, controller.anim.GetInteger("Ability"));
        // A cast during the cooldown is refused: the animator stays at 0 and no action starts.
        Press("UseAbility");
        Assert.Equal(0, controller.anim.GetInteger("Ability"));
        Assert.False(controller.actionFlag);
        // This runs on to half the cooldown, counted from the cast, with the 2.1 s already spent
        // taken off. With a 10 s cooldown it would run 2.9 s more. The overlay must then be half
        // full, within 0.02.
        Host.Run(ability.abilityCooldown / 2 - 2.1f);
        Assert.Equal(0.5f, overlay.fillAmount, 0.02f);
        Assert.True(ability.abilityActive);
        // The second half ends the cooldown. The ability is inactive, the overlay is empty, and a
        // new press of UseAbility casts again.
        Host.Run(ability.abilityCooldown / 2);
        Assert.False(ability.abilityActive);
        Assert.Equal(0, overlay.fillAmount);
        Press("UseAbility");
        Assert.Equal(index + 1, controller.anim.GetInteger("Ability"));
    }

    [Fact]
    public void OverlaysHideWhileThePointerIsOverThem()
    {
        GameObject player = PlayerInTown();
        CooldownFadeScript cooldowns = player.GetComponent<PlayerController>().cooldownScript;
        GameObject[] overlays = { cooldowns.cooldownOverlay1, cooldowns.cooldownOverlay2, cooldowns.cooldownOverlay3, cooldowns.cooldownDashOverlay };
        // The pointer handlers are called directly with null event data, so they must work without
        // reading it. Entering hides all four overlays and exiting shows them again.
        cooldowns.OnPointerEnter(null);
        Assert.All(overlays, o => Assert.False(o.activeSelf));
        cooldowns.OnPointerExit(null);
        Assert.All(overlays, o => Assert.True(o.activeSelf));
    }

    // What the owner does, its remote copy never does
    [Fact]
    public void ARemoteCopyNeverCastsTakesNoDamageNorMovesTheCamera()
    {
        Host.LoadScene(World.Town);
        World.Node("PlayerNetManager").AddComponent<PlayerNetManager>();
        PhotonNetwork.ConnectUsingSettings();
        Host.Frame();
        PhotonNetwork.CreateRoom("Room0");
        Host.Frame();
        // A second client joins Room0 and spawns the avatar, so the local process holds only a
        // copy owned by that other client.
        RemoteClient other = PhotonServer.Connect("Other");
        other.JoinRoom("Room0");
        GameObject copy = other.Instantiate("Prefabs/Player_Prefab/Player", new Vector3(10, 0, -10), Quaternion.identity);
        Host.Frame();
        // The copy is switched to class 1 so it has abilities, yet the locally held UseAbility
        // button must not make it cast.
        copy.GetComponent<PlayerController>().activeWeapon = 1;
        copy.GetComponent<PlayerCombat>().weaponSwitch();
        Host.SetButton("UseAbility", true);
        Host.Frames(2);
        Assert.Equal(0, copy.GetComponent<Animator>().GetInteger("Ability"));
        // Damage on the copy changes nothing: it keeps the full 100 HP.
        copy.GetComponent<PlayerStats>().Damage(10);
        Assert.Equal(100, copy.GetComponent<PlayerStats>().currentHP);
        // The camera is not pulled toward the copy at (10, 0, -10), and the copy's mixer reports
        // no LowHealthPitch value.
        Assert.Equal(new Vector3(0, 10, -5), Camera.main.transform.position);
        Assert.False(copy.GetComponent<NetworkCameraController>().Mixer.GetFloat("LowHealthPitch", out _));
    }

    [Fact]
    public void DamageAndHealingChangeHealthAndTheOrbShowsIt()
    {
        GameObject player = PlayerInTown();
        PlayerStats stats = player.GetComponent<PlayerStats>();
        // Class 1 keeps the warrior's damage reduction out, so 50 damage costs exactly 50 HP.
        Class(1);
        stats.Damage(50);
        Host.Frame();
        Assert.Equal(50, stats.currentHP);
        // The orb slider shows health as a fraction of the 100 maximum: 50 HP gives 0.5.
        Assert.Equal(0.5f, player.transform.Find("Canvas/HealthOrb").GetComponent<Slider>().value);
        stats.Heal(20);
        Assert.Equal(70, stats.currentHP);
        // Healing adds a particle child to the player and plays the healing clip last on its
        // AudioSource. The particles are gone by 2.05 s.
        Assert.NotNull(player.transform.Find("HealingParticles(Clone)"));
        Assert.Equal(stats.healingSFX, player.GetComponent<AudioSource>().played.Last().clip);
        Host.Run(2.05f);
        Assert.Null(player.transform.Find("HealingParticles(Clone)"));
        // 70 plus 40 would be 110, but health caps at 100.
        stats.Heal(40);
        Assert.Equal(100, stats.currentHP);
    }

    /// <summary>
    /// Class 0, the warrior, takes 30% less damage: 10 becomes 7, leaving 93 of 100. Class 2 takes
    /// the full 10 and keeps 90.
    /// </summary>
    [Theory]
    [InlineData(0, 93)]
    [InlineData(2, 90)]
    public void TheWarriorTakesThirtyPercentLessDamage(int weapon, float left)
    {
        PlayerStats stats = PlayerInTown().GetComponent<PlayerStats>();
        Class(weapon);
        stats.Damage(10);
        Assert.Equal(left, stats.currentHP, 0.001f);
    }

    [Fact]
    public void HealthWrittenByItsOwnerReachesTheOtherCopyOnTheSendTick()
    {
        // Bob's client creates Arena first, so the local client connects and joins a room that
        // already exists.
        RemoteClient bob = PhotonServer.Connect("Bob");
        bob.CreateRoom("Arena");
        PhotonNetwork.ConnectUsingSettings();
        Host.Frame();
        PhotonNetwork.JoinRoom("Arena");
        Host.Frame();
        // The town loads after the join, and each client spawns its own avatar, so each
        // PlayerStats has a different owner.
        Host.LoadScene(World.Town);
        PlayerStats ours = PhotonNetwork.Instantiate("Prefabs/Player_Prefab/Player", Vector3.zero, Quaternion.identity).GetComponent<PlayerStats>();
        PlayerStats bobs = bob.Instantiate("Prefabs/Player_Prefab/Player", new Vector3(5, 0, 0), Quaternion.identity).GetComponent<PlayerStats>();
        Host.Frame();
        // Only our owner writes the value. The 0.2 s wait gives the send tick time to run.
        ours.currentHP = 42;
        Host.Run(0.2f);
        // Bob's client passes what it received from our view into its own avatar's view. After
        // another 0.2 s that avatar must show the 42 our owner wrote.
        bob.SendStream(bobs.GetComponent<PhotonView>(), bob.ReceivedStream(ours.GetComponent<PhotonView>()));
        Host.Run(0.2f);
        Assert.Equal(42, bobs.currentHP);
    }

    [Fact]
    public void AtNoHealthThePlayerDiesAndRespawnsFiveSecondsLater()
    {
        GameObject player = PlayerInTown();
        PlayerController controller = player.GetComponent<PlayerController>();
        // 200 damage is more than the 100 HP. By the next frame the player is tagged Death,
        // DeadState is 6, controls are locked and the death line is logged.
        player.GetComponent<PlayerStats>().Damage(200);
        Host.Frame();
        Assert.Equal("Death", player.tag);
        Assert.Equal(6, controller.anim.GetInteger("DeadState"));
        Assert.True(controller.controllerLock);
        Assert.Contains("You have died.", Host.Logs);
        // Respawn falls between 4.9 s and 5.1 s after death. The player returns at the first
        // respawn point with 100 HP, DeadState 0 and controls unlocked.
        Host.Run(4.9f);
        Assert.Equal("Death", player.tag);
        Host.Run(0.2f);
        Assert.Equal("Player", player.tag);
        Assert.Equal(controller.respawnPoints[0].transform.position, player.transform.position);
        Assert.Equal(100, player.GetComponent<PlayerStats>().currentHP);
        Assert.Equal(0, controller.anim.GetInteger("DeadState"));
        Assert.False(controller.controllerLock);
    }

    [Fact]
    public void ASlowAndTheSlowAreaWearOff()
    {
        GameObject player = PlayerInTown();
        PlayerController controller = player.GetComponent<PlayerController>();
        Collider slowArea = player.GetComponent<PlayerCombat>().slowArea;
        // The player is slowed to 3.5 by hand and the slow area is enabled. Speed must return to 6
        // between 1.9 s and 2.1 s.
        controller.speed = 3.5f;
        slowArea.enabled = true;
        Host.Run(1.9f);
        Assert.Equal(3.5f, controller.speed);
        Host.Run(0.2f);
        Assert.Equal(6f, controller.speed);
        // A later speed of 4 is left alone for the next 12.8 s. The slow area turns off between
        // 14.9 s and 15.1 s after it was enabled (1.9 + 0.2 + 12.8, then + 0.2).
        controller.speed = 4f;
        Host.Run(12.8f);
        Assert.Equal(4f, controller.speed);
        Assert.True(slowArea.enabled);
        Host.Run(0.2f);
        Assert.False(slowArea.enabled);
    }

    [Fact]
    public void TheTownSwitchesTheObstacleAndAShieldTheBody()
    {
        GameObject player = PlayerInTown();
        PlayerController controller = player.GetComponent<PlayerController>();
        // With a Shield child under the player in town, the controller must report shieldOn, the
        // body must be kinematic and the NavMeshObstacle must be on.
        GameObject shield = World.Node("Shield", player.transform, "Shield");
        shield.AddComponent<Shield>();
        Host.Frame();
        Assert.True(player.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled);
        Assert.True(controller.shieldOn && player.GetComponent<Rigidbody>().isKinematic);
        // Leaving town and destroying the shield must undo all three. Destroy only takes effect at
        // the end of the frame, so the test waits two frames.
        controller.inTown = false;
        Object.Destroy(shield);
        Host.Frames(2);
        Assert.False(player.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled);
        Assert.False(controller.shieldOn || player.GetComponent<Rigidbody>().isKinematic);
    }

    [Theory]
    [InlineData("Player", false, true)]
    [InlineData("PvP4", false, true)]
    [InlineData("Death", false, false)]
    [InlineData("Player", true, false)]
    public void AHealingOrbHealsAPlayerThatEntersUnlessShielded(string tag, bool shielded, bool heals)
    {
        GameObject player = PlayerInTown();
        PlayerStats stats = player.GetComponent<PlayerStats>();
        stats.currentHP = 50;
        player.tag = tag;
        if (shielded)
        {
            // The shield is a child with ShieldStats and 50 health of its own, and the orb must
            // not heal a shielded player.
            World.Node("Shield", player.transform).AddComponent<ShieldStats>().currentHP = 50;
        }
        GameObject orb = World.HealingOrb(player.transform.position);
        Host.Frames(3);
        // From 50 HP a heal must add between 18 and 24. The player is healed exactly when the orb
        // has been deactivated.
        Assert.InRange(stats.currentHP, heals ? 68 : 50, heals ? 74 : 50);
        Assert.Equal(heals, !orb.activeSelf);
    }

    [Fact]
    public void TheLocalCameraTrailsThePlayerWhoMovesAndTurns()
    {
        GameObject player = World.LocalRig();
        Transform camera = Camera.main.transform;
        Host.SetAxis("Horizontal", 1);
        Host.Run(1f);
        Host.SetAxis("Horizontal", 0);
        // One second of full Horizontal input must bring the player to x = 12 within 0.3, turned
        // to face +x (yaw 90). The camera stays pitched at 60 degrees.
        Assert.Equal(12f, player.transform.position.x, 0.3f);
        Assert.Equal(90f, player.transform.eulerAngles.y, 1f);
        Assert.Equal(60f, camera.eulerAngles.x, 0.01f);
        // Three more seconds let the camera settle at the offset (0, 10, -5) from the player.
        Host.Run(3f);
        Assert.True(Vector3.Distance(player.transform.position + new Vector3(0, 10, -5), camera.position) < 0.05f);
        // After the followed player is destroyed, a new Player object at (-20, 0, 0) must be
        // picked up and trailed at the same offset.
        Object.Destroy(player);
        Host.Frame();
        GameObject next = World.Node("Player", null, "Player");
        next.transform.position = new Vector3(-20, 0, 0);
        Host.Run(3f);
        Assert.True(Vector3.Distance(next.transform.position + new Vector3(0, 10, -5), camera.position) < 0.05f);
    }

    [Fact]
    public void TheNetworkCameraFollowsItsPlayerAndPanicsAtLowHealth()
    {
        GameObject player = PlayerInTown();
        PlayerStats stats = player.GetComponent<PlayerStats>();
        NetworkCameraController follow = player.GetComponent<NetworkCameraController>();
        Camera camera = Camera.main;
        // After 0.1 s the camera is between x = 0 and x = 9. It is moving toward the player at x =
        // 10 but has not reached it.
        Host.Run(0.1f);
        Assert.True(camera.transform.position.x > 0 && camera.transform.position.x < 9);
        Host.Run(3f);
        Assert.True(Vector3.Distance(player.transform.position + new Vector3(0, 10, -5), camera.transform.position) < 0.05f);
        // A jump to (40, 0, 0) is not smoothed: one frame later the camera sits exactly at the
        // offset.
        player.transform.position = new Vector3(40, 0, 0);
        Host.Frame();
        Assert.Equal(new Vector3(40, 10, -5), camera.transform.position);
        // At 25 of 100 HP, within 0.5 s the mixer pitch is 0.75, the camera's audio plays and the
        // vignette is above 0.1.
        stats.currentHP = 25;
        Host.Run(0.5f);
        follow.Mixer.GetFloat("LowHealthPitch", out float pitch);
        Assert.Equal(0.75f, pitch, 0.001f);
        Assert.True(camera.GetComponent<AudioSource>().isPlaying);
        float vignette = follow.PosP.vignette.intensity.value;
        Assert.True(vignette > 0.1f);
        // At 60 HP, a single frame lowers the vignette and stops the audio.
        stats.currentHP = 60;
        Host.Frame();
        Assert.True(follow.PosP.vignette.intensity.value < vignette);
        Assert.False(camera.GetComponent<AudioSource>().isPlaying);
        // When the main camera is destroyed, a newly created main camera is found and snapped
        // straight to the offset.
        Object.Destroy(camera.gameObject);
        Host.Frames(2);
        camera = World.MainCamera();
        Host.Frame();
        Assert.Equal(new Vector3(40, 10, -5), camera.transform.position);
    }

    /// <summary>
    /// Each HP value picks a tier of PostP settings, read after one frame. 15 HP gives (0.9, 0.6,
    /// 7), 30 HP gives (0.4, 0.3, 3.5), and 45 HP gives (0.3, 0.1, 2).
    /// </summary>
    [Theory]
    [InlineData(15, 0.9f, 0.6f, 7f)]
    [InlineData(30, 0.4f, 0.3f, 3.5f)]
    [InlineData(45, 0.3f, 0.1f, 2f)]
    public void ThePanicTierFollowsHealth(float hp, float max, float min, float smooth)
    {
        GameObject player = PlayerInTown();
        player.GetComponent<PlayerStats>().currentHP = hp;
        Host.Frame();
        PostP post = Camera.main.GetComponent<PostP>();
        Assert.Equal((max, min, smooth), (post.maxIntensity, post.minIntensity, post.smooot));
    }

    [Fact]
    public void EffectsPlayByNameOnThePlayerUntilStopped()
    {
        GameObject player = PlayerInTown();
        EffectsManager effects = World.Effects();
        // Entry 0 of the particle list is the one played under the name Heal.
        ParticleSystem heal = effects.particleList[0].particle;
        effects.ActivateEffect("Heal");
        Assert.True(heal.isPlaying);
        Assert.Equal(player.transform.position, heal.transform.position);
        // While the effect plays, it follows the player to (3, 0, 3) within a frame.
        player.transform.position = new Vector3(3, 0, 3);
        Host.Frame();
        Assert.Equal(player.transform.position, heal.transform.position);
        // Once stopped, the effect no longer follows: it stays at (3, 0, 3) when the player moves
        // on to (5, 0, 5).
        effects.stopEffect("Heal");
        player.transform.position = new Vector3(5, 0, 5);
        Host.Frame();
        Assert.False(heal.isPlaying);
        Assert.Equal(new Vector3(3, 0, 3), heal.transform.position);
        // An unknown name only logs a message. It must not count as an error, or Dispose would
        // fail the test.
        effects.ActivateEffect("Fire");
        Assert.Contains("EffectsManager Script: Effect: Fire not found.", Host.Logs);
    }

    [Fact]
    public void OnlyTheFirstEffectsManagerStaysAndOutlivesTheSceneFollowingItsPlayer()
    {
        Host.LoadScene(World.Town);
        // Two managers are created. After one frame the second is destroyed, which Unity's
        // overloaded == null reports as null.
        EffectsManager first = World.Effects(), second = World.Effects();
        Host.Frame();
        Assert.True(second == null);
        Player();
        Host.Frame();
        // Reloading the town keeps the first manager as the static instance. Its effects now go to
        // the new player at (3, 0, 3).
        Host.LoadScene(World.Town);
        GameObject player = Player(new Vector3(3, 0, 3));
        Host.Frames(2);
        Assert.True(first != null);
        Assert.Same(first, EffectsManager.thisInstance);
        first.ActivateEffect("Heal");
        Assert.Equal(player.transform.position, first.particleList[0].particle.transform.position);
    }

    [Fact]
    public void EscapeAndResumeFlipThePause()
    {
        PlayerInTown();
        PauseScript pause = World.Menus();
        Host.Frame();
        Assert.False(pause.pausePanel.activeSelf);
        // Escape pauses: the flag is set, the panel shows and the time scale drops to 0. A second
        // Escape undoes all three.
        Press(KeyCode.Escape);
        Assert.True(PauseScript.isPaused && pause.pausePanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Press(KeyCode.Escape);
        Assert.False(PauseScript.isPaused || pause.pausePanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // ResumeGame toggles the pause. Called while the game is running, it pauses.
        pause.ResumeGame();
        Host.Frame();
        Assert.True(PauseScript.isPaused && pause.pausePanel.activeSelf);
        // The first Button found under the pause panel unpauses and restores a time scale of 1.
        pause.pausePanel.GetComponentInChildren<Button>().onClick.Invoke();
        Host.Frame();
        Assert.False(PauseScript.isPaused || pause.pausePanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseMenuClosesSettingsFirstAndHidesTheQuestPanels()
    {
        PauseMenu menu = World.PauseMenu(PlayerInTown());
        Host.Frame();
        // With settings open, the first Escape closes only settings and leaves the quest panel
        // alone. The second opens the pause panel and hides the quest panel. The third, with the
        // quest log open, closes both.
        menu.settingsPanel.SetActive(true);
        QuestUIManager.uiManager.questPanel.SetActive(true);
        Press(KeyCode.Escape);
        Assert.False(menu.settingsPanel.activeSelf || menu.pausePanel.activeSelf);
        Assert.True(QuestUIManager.uiManager.questPanel.activeSelf);
        Press(KeyCode.Escape);
        Assert.True(menu.pausePanel.activeSelf);
        Assert.False(QuestUIManager.uiManager.questPanel.activeSelf);
        QuestUIManager.uiManager.questLogPanel.SetActive(true);
        Press(KeyCode.Escape);
        Assert.False(menu.pausePanel.activeSelf || QuestUIManager.uiManager.questLogPanel.activeSelf);
    }

    [Fact]
    public void F1SwapsTheControlsPanelAndItsSidebar()
    {
        PlayerInTown();
        Transform menus = World.Menus().transform;
        GameObject controls = menus.Find("Controls").gameObject, sidebar = menus.Find("F1 Sidebar").gameObject;
        Assert.False(controls.activeSelf);
        Assert.True(sidebar.activeSelf);
        // Each F1 press swaps which of the two panels is active, starting with the sidebar shown.
        Press(KeyCode.F1);
        Assert.True(controls.activeSelf);
        Assert.False(sidebar.activeSelf);
        Press(KeyCode.F1);
        Assert.False(controls.activeSelf);
        Assert.True(sidebar.activeSelf);
    }

    [Fact]
    public void TheCursorTurnsToAttackOverAnAttackable()
    {
        GameObject player = PlayerInTown();
        Host.Frame();
        CursorController cursor = World.Cursors();
        Transform spider = GameObject.FindWithTag("Enemy").transform;
        // Over the player's body, one unit above its feet, no custom cursor is set. Half a unit
        // above the spider, the attack cursor is set.
        Host.MousePosition = Program.ScreenPoint(player.transform.position + Vector3.up);
        Host.Frame();
        Assert.Null(Host.CursorTexture);
        Host.MousePosition = Program.ScreenPoint(spider.position + Vector3.up / 2);
        Host.Frame();
        Assert.Equal("AttackCursor", Host.CursorTexture.name);
        // If the cursor is cleared while the mouse stays over the spider, it is set again on the
        // next frame.
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        Host.Frame();
        Assert.NotNull(Host.CursorTexture);
        // With the controller disabled, a cleared cursor stays cleared while the mouse rests.
        // Moving to the screen corner and back over the spider still sets a cursor.
        cursor.enabled = false;
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        Host.Frame();
        Assert.Null(Host.CursorTexture);
        Host.MousePosition = Vector3.zero;
        Host.Frame();
        Host.MousePosition = Program.ScreenPoint(spider.position + Vector3.up / 2);
        Host.Frame();
        Assert.NotNull(Host.CursorTexture);
    }

    [Fact]
    public void AClickSoundButtonPlaysItsClip()
    {
        PlayerInTown();
        PauseScript pause = World.Menus();
        // Escape opens the pause panel so its Resume button can be clicked.
        Press(KeyCode.Escape);
        Host.Frame();
        GameObject resume = pause.pausePanel.transform.Find("Resume").gameObject;
        resume.GetComponent<Button>().onClick.Invoke();
        AudioSource source = resume.GetComponent<AudioSource>();
        // The click plays exactly one clip, the button's clickClip, on an AudioSource that does
        // not play on awake.
        Assert.Equal(resume.GetComponent<ClickSound>().clickClip, source.played.Single().clip);
        Assert.False(source.playOnAwake);
        // A plain UI node with a ClickSound added, given one frame, must play one clip per click
        // on its own AudioSource.
        GameObject plain = World.UiNode("Plain");
        plain.AddComponent<ClickSound>().clickClip = source.played[0].clip;
        Host.Frame();
        plain.GetComponent<Button>().onClick.Invoke();
        Assert.Single(plain.GetComponent<AudioSource>().played);
    }
}
