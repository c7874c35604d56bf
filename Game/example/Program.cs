using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The host's part: loads a scene, runs frames and turns typed commands into what the input
/// devices and the scene would do. Reads one command a line until quit or the end of input.
/// </summary>
public static class GameHost
{
    public const float FrameTime = 1f / 60;

    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "GameScene";
        Start(scene);
        if (scene == "LevelGenerationTest")
        {
            Execute("map");
        }
        string line;
        while ((line = Console.ReadLine()) != null && Execute(line))
        {
        }
        RNG.Random.ExitRandom();
        return 0;
    }

    /// <summary>Builds the scene and runs its first frame.</summary>
    public static void Start(string scene)
    {
        Time.timeScale = 1;
        Scenes.Register();
        Host.LoadScene(scene);
        Host.RunFrame(FrameTime);
    }

    /// <summary>Runs one command; false for quit.</summary>
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "quit":
                return false;
            case "submit":
                Input.SetButton("Submit", true);
                Host.RunFrame(FrameTime);
                Input.SetButton("Submit", false);
                return true;
            case "join":
                PlayerInputManager.instance.JoinPlayer();
                break;
            case "wait":
                Wait(Number(words[1]));
                return true;
            case "gem":
                GameManager.instance.CollectGem();
                break;
            case "click":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
                Input.SetMouseButton(0, true);
                Host.RunFrame(FrameTime);
                Input.SetMouseButton(0, false);
                return true;
            case "map":
                Map();
                return true;
            default:
                Act(words);
                break;
        }
        Host.RunFrame(FrameTime);
        return true;
    }

    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds - FrameTime / 2; t += FrameTime)
        {
            Host.RunFrame(FrameTime);
        }
    }

    /// <summary>"N action [x y]": what player N's device sends.</summary>
    private static void Act(string[] words)
    {
        PlayerCharacter player = int.TryParse(words[0], out int n) ? GameManager.instance.GetPlayer(n - 1) : null;
        if (player == null || words.Length < 2)
        {
            Console.WriteLine("unknown command: " + string.Join(" ", words));
            return;
        }
        PlayerInput input = player.GetComponent<PlayerInput>();
        switch (words[1])
        {
            case "move":
                input.SendAction("Move", new Vector2(Number(words[2]), Number(words[3])));
                break;
            case "dodge":
            case "attack":
            case "use":
            case "start":
                input.SendAction(char.ToUpper(words[1][0]) + words[1].Substring(1));
                break;
            default:
                Console.WriteLine("unknown action: " + words[1]);
                break;
        }
    }

    private static void Map()
    {
        foreach (Room room in UnityEngine.Object.FindObjectsOfType<Room>())
        {
            Console.WriteLine(room.ToString());
        }
        if (GameManager.instance == null)
        {
            return;
        }
        int n = 1;
        foreach (PlayerCharacter player in GameManager.instance.GetCurrentPlayers())
        {
            Console.WriteLine(string.Format("Player {0}: {1} health {2} alive {3}", n++, player.transform.position, HealthOf(player.health), player.health.Alive));
        }
        foreach (AI enemy in UnityEngine.Object.FindObjectsOfType<AI>())
        {
            Console.WriteLine(string.Format("Enemy {0} in {1}: {2} health {3} enabled {4}", enemy.name, enemy.transform.parent.name, enemy.transform.position, HealthOf(enemy.GetComponent<Health>()), enemy.enabled));
        }
        Console.WriteLine("Score: " + UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>()[0].text);
    }

    /// <summary>The health left, as the inspector shows it.</summary>
    public static int HealthOf(Health health)
    {
        return ((Count)typeof(Health).GetField("health", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(health)).current;
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
