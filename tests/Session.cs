using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is one per process, as in a player: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a fresh play session through the example's player, as pressing Play does, with the shapes
/// file copied aside so that no test writes to the shipped one, and records what the program prints.
/// </summary>
public static class Session
{
    static StringWriter output = new StringWriter();

    public static string ShapesFile => Path.Combine(EngineHost.StreamingAssetsPath, "SavedShapes.json");

    public static Player Start(params string[] options)
    {
        string folder = Path.Combine(Path.GetTempPath(), "shapes-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "SavedShapes.json"), Path.Combine(folder, "SavedShapes.json"));
        EngineHost.StreamingAssetsPath = folder;
        output = new StringWriter();
        Console.SetOut(output);
        UnityEngine.Random.InitState(7);
        var player = new Player();
        player.Start(options);
        return player;
    }

    /// <summary>Starts in the Exercise scene and runs its first frame.</summary>
    public static Player Exercise(params string[] options)
    {
        Player player = Start(options);
        player.Run("click StartButton");
        player.Run("wait 0.1");
        return player;
    }

    public static string Output => output.ToString();

    public static void Run(this Player player, params string[] commands)
    {
        foreach (string command in commands)
        {
            player.Run(command);
        }
    }

    /// <summary>Each "transformation : x,y,z" line printed so far, as "x,y,z".</summary>
    public static string[] Transformations() =>
        Output.Split('\n').Where(l => l.StartsWith("transformation : ")).Select(l => l.Substring(17).Trim()).ToArray();

    /// <summary>Drags the right controller from one canvas vertex to another.</summary>
    public static void Draw(this Player player, string source, string target) => player.Run(
        "point right CanvasMatrix/" + source, "trigger right down", "point right CanvasMatrix/" + target, "trigger right up");

    public static GameObject Object(string path) => EngineHost.Find(path, true);

    public static T Get<T>(string path) => Object(path).GetComponent<T>();
}
