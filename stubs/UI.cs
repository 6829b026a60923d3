// Stand-in for Unity UI (UnityEngine.UI) and TextMeshPro (TMPro): the fields and calls this project uses.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Image : MonoBehaviour { }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        [SerializeField] private int _value;

        public List<OptionData> options = new List<OptionData>();
        public readonly DropdownEvent onValueChanged = new DropdownEvent();

        // Setting another value raises onValueChanged.
        public int value
        {
            get => _value;
            set
            {
                value = Math.Clamp(value, 0, Math.Max(options.Count - 1, 0));
                if (value == _value)
                    return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
        }

        public void AddOptions(List<OptionData> options) => this.options.AddRange(options);

        public class OptionData
        {
            public string text;
            public OptionData(string text) => this.text = text;
        }

        public class DropdownEvent : UnityEvent<int> { }
    }
}
