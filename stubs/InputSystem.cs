// Stand-in for Unity's Input System (UnityEngine.InputSystem): an action asset read from an
// .inputactions JSON file, its maps and actions, and the keyboard keys this project reads. The host
// sets values, raises the action events and releases keys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> _maps = new List<InputActionMap>();

        public bool enabled { get; private set; }
        public InputAction this[string actionNameOrId] => FindActionMap(actionNameOrId.Split('/')[0]).FindAction(actionNameOrId.Split('/')[1]);

        public static InputActionAsset FromJson(string json)
        {
            var asset = CreateInstance<InputActionAsset>();
            foreach (var map in JsonDocument.Parse(json).RootElement.GetProperty("maps").EnumerateArray())
                asset._maps.Add(new InputActionMap(map.GetProperty("name").GetString(),
                    map.GetProperty("actions").EnumerateArray().Select(a => new InputAction(a.GetProperty("name").GetString()))));
            return asset;
        }

        public void Enable() => enabled = true;
        public InputActionMap FindActionMap(string nameOrId) => _maps.FirstOrDefault(m => m.name == nameOrId);
    }

    public class InputActionMap
    {
        private readonly List<InputAction> _actions;

        public string name { get; }

        public InputActionMap(string name, IEnumerable<InputAction> actions)
        {
            this.name = name;
            _actions = actions.ToList();
        }

        public InputAction FindAction(string actionNameOrId) => _actions.FirstOrDefault(a => a.name == actionNameOrId);
    }

    public class InputAction
    {
        private object _value;

        public string name { get; }
        public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string name) => this.name = name;

        public T ReadValue<T>() where T : struct => _value is T value ? value : default;

        // Host: a control of the action moves (its value), is pressed or is let go.
        public void SetValue(object value) => _value = value;

        public void Press()
        {
            started?.Invoke(new CallbackContext());
            performed?.Invoke(new CallbackContext());
        }

        public void Release() => canceled?.Invoke(new CallbackContext());

        public struct CallbackContext { }
    }

    public class KeyControl
    {
        private int _releasedFrame = -1;

        public bool wasReleasedThisFrame => _releasedFrame == Time.frameCount;

        // Host: the key is let go during the next frame.
        public void Release() => _releasedFrame = Time.frameCount + 1;
    }

    public class Keyboard
    {
        public static Keyboard current { get; internal set; } = new Keyboard();

        public KeyControl hKey { get; } = new KeyControl();
        public KeyControl yKey { get; } = new KeyControl();
    }
}

namespace UnityEngine.InputSystem.XR
{
    public class TrackedPoseDriver : MonoBehaviour { }
}
