// Shared setup: every test starts the game afresh, as a new process would (the engine with the
// game's scenes and prefabs, and the scripts' static fields cleared), and runs alone, since the
// engine and the network are one per process.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Scene : IDisposable
{
    protected Scene()
    {
        World.Start();
        foreach (FieldInfo field in typeof(PlayerController).Assembly.GetTypes()
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
        {
            if (!field.IsLiteral && !field.IsInitOnly)
            {
                field.SetValue(null, null);
            }
        }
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
