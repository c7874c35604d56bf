using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the example's own scene through its typed commands and keeps what it prints.
/// </summary>
public static class Play
{
    /// <summary>Loads the scene afresh and runs the commands; returns the printed lines.</summary>
    public static string Start(string scene, params string[] commands)
    {
        return Capture(() => GameHost.Start(scene)) + Run(commands);
    }

    public static string Run(params string[] commands)
    {
        return Capture(() =>
        {
            foreach (string command in commands)
            {
                GameHost.Execute(command);
            }
        });
    }

    private static string Capture(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>A new game with the given number of players, spawned in the foyer.</summary>
    public static string InFoyer(int players)
    {
        return Start("GameScene", new[] { "submit", "wait 1" }.Concat(Enumerable.Repeat("join", players)).Concat(new[] { "1 start", "wait 2" }).ToArray());
    }

    public static T Find<T>(string name = null) where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>().First(o => name == null || o.name == name);
    }

    public static PlayerCharacter Player(int n)
    {
        return GameManager.instance.GetPlayer(n - 1);
    }

    public static Room Current()
    {
        return UnityEngine.Object.FindObjectsOfType<Room>().First(r => r.transform.position == Vector3.zero);
    }

    public static AI[] EnemiesIn(Room room)
    {
        return UnityEngine.Object.FindObjectsOfType<AI>().Where(e => e.transform.parent == room.transform).ToArray();
    }
}
