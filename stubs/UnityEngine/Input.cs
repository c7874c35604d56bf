// Stand-in for Unity's input: the old Input class and the Input System's PlayerInputManager and
// PlayerInput. There are no devices; the host sets what they would report.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<string> buttons = new HashSet<string>();
        private static readonly HashSet<int> mouseButtons = new HashSet<int>();
        public static Vector3 mousePosition { get; set; }

        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetMouseButton(int button) { return mouseButtons.Contains(button); }

        /// <summary>The host holds or releases a button, as a device would.</summary>
        public static void SetButton(string buttonName, bool held) { if (held) buttons.Add(buttonName); else buttons.Remove(buttonName); }
        public static void SetMouseButton(int button, bool held) { if (held) mouseButtons.Add(button); else mouseButtons.Remove(button); }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        private readonly object value;
        public InputValue(object value) { this.value = value; }
        public T Get<T>() where T : struct { return value is T t ? t : default; }
    }

    /// <summary>Sends each action to its object as the message On + the action's name.</summary>
    public class PlayerInput : MonoBehaviour
    {
        public int playerIndex { get; internal set; }

        /// <summary>What a device does when one of this player's actions is performed.</summary>
        public void SendAction(string actionName, object value = null)
        {
            gameObject.SendMessage("On" + actionName, new InputValue(value));
        }
    }

    public class PlayerInputManager : MonoBehaviour
    {
        public static PlayerInputManager instance { get; private set; }
        public GameObject playerPrefab;
        public event Action<PlayerInput> onPlayerJoined;
        public bool joiningEnabled { get; private set; }
        public int playerCount { get; private set; }

        private void Awake() { instance = this; }
        public void EnableJoining() { joiningEnabled = true; }
        public void DisableJoining() { joiningEnabled = false; }

        /// <summary>A new device joins: a copy of the player prefab, while joining is enabled.</summary>
        public PlayerInput JoinPlayer()
        {
            if (!joiningEnabled) return null;
            PlayerInput player = Instantiate(playerPrefab).GetComponent<PlayerInput>();
            player.playerIndex = playerCount++;
            onPlayerJoined?.Invoke(player);
            return player;
        }
    }
}
