/*
 * Base for every test class here. Each test gets a new temporary save folder, passed to the game
 * through UNITY_PERSISTENT_DATA_PATH, plus a Player to launch and drive the game. Run returns only
 * the log lines that a batch of commands printed. Parallel runs are turned off for the assembly
 * because the environment variable and the static Engine log are shared by the whole process.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game through the player, each test with its own save folder.</summary>
public abstract class PlayerFixture : System.IDisposable
{
    protected readonly Player Player = new Player();
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "parking-test-" + Path.GetRandomFileName());

    protected PlayerFixture()
    {
        Directory.CreateDirectory(DataPath);
        System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        Engine.Output = null;
    }

    protected void Launch(string scene = null) => Player.Start(scene);

    /// <summary>Runs the commands; returns the lines they printed.</summary>
    protected string Run(params string[] commands)
    {
        // Only entries added after this index are returned, so output from earlier commands does
        // not leak into the result.
        int from = Engine.Log.Count;
        foreach (string c in commands) Player.Execute(c);
        return string.Join("\n", Engine.Log.GetRange(from, Engine.Log.Count - from));
    }

    protected static bool Shown(string path) => GameObject.Find(path) != null;

    public void Dispose()
    {
        // Any error logged during the test fails it here, before the engine state is reset and the
        // folder is deleted.
        Assert.Empty(Engine.Errors);
        Engine.Reset();
        Directory.Delete(DataPath, true);
    }
}
