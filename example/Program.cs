// The game's start on the stand-in engine: the splash screens, the main menu, a nickname, Play
// (no open room, so Room0 is created), the town loaded by RoomController with the player's avatar,
// and a fight with the spider that the town's spawner puts down. One line per thing a player sees;
// exits 0 when the spider is dead and no script threw.
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Host.Frame and Clips.Step both take this step, so the clip clocks move with the simulated
    /// time.
    /// </summary>
    const float Frame = 1f / 60f;

    static void Say(string line) => Console.WriteLine(line);

    public static int Main()
    {
        World.Start();
        // A fixed seed makes Unity's random draws the same on each run.
        UnityEngine.Random.InitState(7);
        Host.LoadScene(World.Splash);
        Say("Splash screen shown");
        Host.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == World.MainMenu, 10f);
        Say("Main menu after the splash screens");

        Host.Frames(2);
        GameObject lobbyButton = GameObject.Find("LobbyButton");
        Say("Connected to " + PhotonNetwork.CloudRegion + ": lobby button " + (lobbyButton.GetComponent<Image>().color == Color.green ? "green" : "red"));

        GameObject.Find("NicknameInput").GetComponent<InputField>().text = "Hero";
        NetworkManagerP.lobby.OnconnectToLobbyClicked();
        Host.Frames(2);
        Say("Logged in as " + PhotonNetwork.NickName);

        GameObject.Find("Fade").GetComponent<FadeScript>().ChangeScene();
        // The run waits until an object tagged Player exists, which is how it knows the avatar was
        // spawned in the loaded scene.
        Host.RunUntil(() => GameObject.FindGameObjectWithTag("Player") != null, 5f);
        Say("No open room: created and joined " + PhotonNetwork.CurrentRoom.Name + " as master");
        Say("Scene loaded: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Say("Avatar spawned at " + player.transform.position);
        Host.Frames(2);
        GameObject spider = GameObject.FindGameObjectWithTag("Enemy");
        Say("A spider appeared at " + spider.transform.position + " with " + spider.GetComponent<EnemyHealth>().enemyHealth + " health");

        bool won = Fight(player, spider);
        // The exit code is 0 only when the spider died and no error was counted.
        int errors = Host.ErrorCount;
        Say(won ? "The spider is dead" : "The spider is still alive");
        Say("Quest \"Kill spiders.\": " + QuestManager.questManager.questItems.GetValueOrDefault("Kill spiders."));
        // At most the first five log lines that start with "Error" are printed.
        Say("Script errors: " + errors + (errors > 0 ? "\n" + string.Join("\n", Host.Logs.Where(l => l.StartsWith("Error")).Take(5)) : ""));
        return won && errors == 0 ? 0 : 1;
    }

    /// <summary>Walks the player up to the spider and swings until it is dead, printing what changes.</summary>
    static bool Fight(GameObject player, GameObject spider)
    {
        PlayerStats stats = player.GetComponent<PlayerStats>();
        EnemyHealth enemy = spider.GetComponent<EnemyHealth>();
        Animator spiderAnimator = spider.GetComponent<Animator>();
        float hp = stats.currentHP, spiderHealth = enemy.enemyHealth;
        int spiderState = 0;
        // Names are indexed by the AnimationStates value, so a value outside 0..5 would throw at
        // the lookup below.
        string[] states = { "idle", "alarmed", "walking", "attacking", "stunned", "dying" };
        // The fight is capped at 60 simulated seconds, which is 3600 frames.
        for (float t = 0; t < 60f && enemy.enemyHealth > 0; t += Frame)
        {
            Vector3 toSpider = spider.transform.position - player.transform.position;
            // Height is dropped, so only ground distance decides closeness and the walking
            // direction.
            toSpider.y = 0;
            bool close = toSpider.magnitude < 2.2f;
            Host.SetAxis("Horizontal", close ? 0 : toSpider.normalized.x);
            Host.SetAxis("Vertical", close ? 0 : toSpider.normalized.z);
            Host.MousePosition = ScreenPoint(spider.transform.position);
            // (int)(t * 2) % 2 is 0 for t in [0, 0.5) and 1 for [0.5, 1), so Attack is held and
            // released in half-second turns, giving separate presses.
            Host.SetButton("Attack", close && (int)(t * 2) % 2 == 0);
            Host.Frame(Frame);
            // Clips.Step runs after Host.Frame, so it reads the animator integers that this
            // frame's scripts set.
            Clips.Step(Frame);

            if (spiderAnimator.GetInteger("AnimationStates") != spiderState)
            {
                spiderState = spiderAnimator.GetInteger("AnimationStates");
                Say("Spider " + states[spiderState]);
            }
            if (stats.currentHP != hp)
            {
                Say("Player health " + hp + " -> " + stats.currentHP);
                hp = stats.currentHP;
            }
            if (enemy.enemyHealth != spiderHealth)
            {
                Say("Spider health " + spiderHealth + " -> " + enemy.enemyHealth);
                spiderHealth = enemy.enemyHealth;
            }
        }
        Host.SetButton("Attack", false);
        // 120 frames are two seconds, enough for the dying clip to pass its one-second mark and
        // start dissolving.
        for (int i = 0; i < 120; i++)
        {
            Host.Frame(Frame);
            Clips.Step(Frame);
        }
        Say("Spider dissolving: " + spider.GetComponentInChildren<SpiderDissolve>().dissolveValue.ToString("F2"));
        // A fight that hits the time cap still reports its result from the spider's health.
        return enemy.enemyHealth <= 0;
    }

    /// <summary>Where a point of the world shows on the screen of the main camera.</summary>
    public static Vector3 ScreenPoint(Vector3 world)
    {
        Transform view = Camera.main.transform;
        // The point is rotated into camera space, where z is its depth along the view.
        Vector3 local = Quaternion.Inverse(view.rotation) * (world - view.position);
        float tan = (float)Math.Tan(Camera.main.fieldOfView * Mathf.Deg2Rad / 2f);
        // Dividing by depth and by the tangent of half the vertical field of view maps the view's
        // edges to -1 and 1, and x is also divided by the aspect ratio. For example, a point
        // straight ahead gives x = y = 0.
        float x = local.x / local.z / (tan * Screen.width / Screen.height), y = local.y / local.z / tan;
        // The range -1..1 is mapped to pixels, so x = y = 0 lands at (width / 2, height / 2).
        return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, 0);
    }
}
