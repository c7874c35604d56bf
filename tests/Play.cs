using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
    public static string InFoyer(int players, bool fireTrap = true)
    {
        string output = Start("GameScene", new[] { "submit", "wait 1" }.Concat(Enumerable.Repeat("join", players)).ToArray());
        Find<FireTrap>().gameObject.SetActive(fireTrap);
        return output + Run("1 start", "wait 2");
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

    /// <summary>The frame of a room's door, named as the scene names it.</summary>
    public static Transform Door(Room room, DOOR_DIRECTION direction)
    {
        string name = direction.ToString();
        return room.transform.Find(name[0] + name.Substring(1).ToLower() + " Door");
    }

    /// <summary>Player 1 steps into the door of the room at origin, uses it and waits out the slide.</summary>
    public static void Through(DOOR_DIRECTION direction)
    {
        Player(1).transform.position = Door(Current(), direction).position;
        Run("wait 0.1", "1 use", "wait 2.1");
    }

    public static AI[] EnemiesIn(Room room)
    {
        return UnityEngine.Object.FindObjectsOfType<AI>().Where(e => e.transform.parent == room.transform).ToArray();
    }

    /// <summary>A copy of one of the level factory's prefabs, placed in the room at origin, as the rooms place them.</summary>
    public static T Spawn<T>(string pool, Vector3 position, bool enabled, string name = "") where T : Component
    {
        object prefabs = typeof(LevelFactory).GetField(pool, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(LevelFactory.Instance);
        T prefab = ((System.Collections.IEnumerable)prefabs).Cast<T>().First(p => p.name.Contains(name));
        T copy = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity, Current().transform);
        if (copy is UnityEngine.Behaviour b)
        {
            b.enabled = enabled;
        }
        return copy;
    }

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    public static bool Until(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += GameHost.FrameTime)
        {
            Run("wait " + GameHost.FrameTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        return condition();
    }
}
