// The town scene offline, through the engine loop: the player's movement and aim and the
// monster spawner's spawn and respawn.
using UnityEngine;
using Xunit;
using State = PlayerController.PlayerState;

public class TownTests : Scene
{
    [Fact]
    public void PlayerMovesWithTheAxesAndFacesTheMousePointOnTheFloor()
    {
        Host.LoadScene(World.Town);
        GameObject player = Player();
        PlayerController controller = player.GetComponent<PlayerController>();
        Host.Frame();
        Assert.Equal(State.Idle, controller.currentState);

        // With the mouse at the left edge and half the screen height, the look point lies on the
        // floor more than 1 unit to the player's left. The player must face it within 1 degree in
        // the horizontal plane.
        Host.MousePosition = new Vector3(0, Screen.height / 2f, 0);
        Host.SetAxis("Vertical", 1);
        // One second at full Vertical moves the player from the origin to between 5.5 and 6.1
        // along z.
        Host.Run(1f);
        Assert.Equal(State.Moving, controller.currentState);
        Assert.InRange(player.transform.position.z, 5.5f, 6.1f);
        Vector3 toPoint = controller.pointToLook - player.transform.position;
        Assert.True(toPoint.x < -1f);
        Assert.InRange(Vector3.Angle(player.transform.forward, new Vector3(toPoint.x, 0, toPoint.z)), 0f, 1f);

        Host.SetAxis("Vertical", 0);
        Host.Frame();
        Assert.Equal(State.Idle, controller.currentState);
    }

    [Fact]
    public void OfflineSpawnerSpawnsItsMonsterAndRespawnsItAfterTheCountdown()
    {
        Host.LoadScene(World.Town);
        Host.Frame();
        MonsterSpawner spawner = Object.FindObjectOfType<MonsterSpawner>();
        Assert.Equal("SPIDER(Clone)", spawner.HeyMonster.name);
        Assert.Equal(spawner.transform.position, spawner.HeyMonster.transform.position);

        // Once the monster is destroyed, a new SPIDER appears between 4.9 s and 5.1 s later, and
        // the countdown is reset to its start value.
        Object.Destroy(spawner.HeyMonster);
        Host.Run(4.9f);
        Assert.True(spawner.HeyMonster == null);
        Host.Run(0.2f);
        Assert.Equal("SPIDER(Clone)", spawner.HeyMonster.name);
        Assert.Equal(spawner.respawnTimeStart, spawner.respawnCurrentTime);
    }
}
