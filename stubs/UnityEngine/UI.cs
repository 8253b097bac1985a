// Stand-in for Unity's UI and events: Canvas, Text, Image, Button with its onClick event, and
// UnityEvent. Unity is the host and is not on this machine; the UI is kept as data and the host
// presses buttons by invoking onClick.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> m_tListeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_tListeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction tCall in m_tListeners.ToArray()) tCall();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_tListeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_tListeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> tCall in m_tListeners.ToArray()) tCall(arg0);
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        // Unity's Text keeps null as an empty string.
        string m_sText = "";
        public string text { get { return m_sText; } set { m_sText = value ?? ""; } }
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public Image image;
        public SpriteState spriteState;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
