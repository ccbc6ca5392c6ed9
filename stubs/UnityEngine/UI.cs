// A plain stand-in for the Unity engine API: UI components, events and event triggers, only the
// members the game's scripts call. The host clicks a button by invoking its onClick, and presses an
// event trigger by invoking its PointerDown entries.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Material material;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        // A copy starts with no listeners of its own.
        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float value;
        [NonSerialized] public SliderEvent onValueChanged = new SliderEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown
    }

    public class BaseEventData
    {
    }

    public class EventTrigger : Behaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        [NonSerialized] public List<Entry> triggers = new List<Entry>();
    }
}
