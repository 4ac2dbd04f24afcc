// Shared setup: every test starts the engine afresh with the game's scenes and prefabs
// (World.Start) and runs alone, since the engine and the network are one per process.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Scene : IDisposable
{
    protected Scene()
    {
        World.Start();
        PauseScript.isPaused = false;
    }

    /// <summary>A player avatar from the game's prefab, as a scene would hold it.</summary>
    protected static GameObject Player(Vector3 position = default) =>
        (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Player_Prefab/Player"), position, Quaternion.identity);

    /// <summary>Every test ends with no script having thrown or logged an error.</summary>
    public void Dispose()
    {
        Assert.True(Host.ErrorCount == 0, string.Join("\n", Host.Logs.Where(l => l.StartsWith("Error"))));
    }
}
