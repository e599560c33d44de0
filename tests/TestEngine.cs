using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts each test from a reset engine and an empty persistent-data folder.
/// </summary>
static class TestEngine
{
    public static string Reset(string remoteConfigJson = null)
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        string config = null;
        if (remoteConfigJson != null)
        {
            config = Path.Combine(dir, "remote-config.json");
            File.WriteAllText(config, remoteConfigJson);
        }
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", config);
        EngineHost.Reset();
        return dir;
    }

    /// <summary>The example's game from its home scene, one frame in.</summary>
    public static void StartGame(string remoteConfigJson = null)
    {
        Reset(remoteConfigJson);
        GameScenes.Register();
        EngineHost.LoadFirstScene();
        EngineHost.Frame();
    }

    /// <summary>One of the example's SDK sample scenes ("mopub", "consent", "pay"), one frame in.</summary>
    public static void StartDemo(string name)
    {
        Reset();
        DemoScenes.Register(name);
        EngineHost.LoadFirstScene();
        EngineHost.Frame();
    }

    /// <summary>A scene of its own holding just the objects a test builds.</summary>
    public static void Scene(Action build)
    {
        EngineHost.RegisterScene("Test", build);
        EngineHost.LoadFirstScene();
        EngineHost.Frame();
    }

    public static bool Logged(string text) => EngineHost.Log.Any(l => l.Contains(text));

    public static int Count(string text) => EngineHost.Log.Count(l => l.Contains(text));

    /// <summary>Pointer down at (x, y) in screen pixels, one frame.</summary>
    public static void Touch(float x, float y)
    {
        EngineHost.SetPointer(x, y);
        EngineHost.SetButton(true);
        EngineHost.Frame();
    }

    /// <summary>A drag to (x, y) in steps of at most 40 pixels, one frame each.</summary>
    public static void MoveTo(float x, float y)
    {
        var from = Input.mousePosition;
        int steps = Math.Max(1, (int)Math.Ceiling(Vector3.Distance(from, new Vector3(x, y, 0)) / 40f));
        for (int i = 1; i <= steps; i++)
        {
            EngineHost.SetPointer(from.x + (x - from.x) * i / steps, from.y + (y - from.y) * i / steps);
            EngineHost.Frame();
        }
    }

    public static void Release()
    {
        EngineHost.SetButton(false);
        EngineHost.Frame();
    }
}
