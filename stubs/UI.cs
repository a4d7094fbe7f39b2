// Stand-in for Unity's UI (UnityEngine.UI), which can't be had here: buttons, toggles and their groups,
// images and texts, with the members the game's scripts and the host (example/) call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
        public Action onClick;
    }

    public class ToggleGroup : Behaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Toggle : Behaviour
    {
        bool on;
        ToggleGroup toggleGroup;
        public Action<bool> onValueChanged;

        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                toggleGroup?.toggles.Remove(this);
                toggleGroup = value;
                value?.toggles.Add(this);
            }
        }

        // A new value first turns the group's other toggles off, then calls this one's handler.
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value)
                    return;
                if (value && toggleGroup != null)
                    toggleGroup.toggles.Where(t => t != this).ToList().ForEach(t => t.isOn = false);
                on = value;
                onValueChanged?.Invoke(value);
            }
        }

        // The player's tap: the toggle that is on in its group stays on and reports it again.
        public void Click()
        {
            if (on && toggleGroup != null)
                onValueChanged?.Invoke(true);
            else
                isOn = !on;
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text;
    }
}
