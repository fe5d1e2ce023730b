// Stand-in for Unity UI (UnityEngine.UI: Button, Image, Text) and UnityEngine.Events (UnityEvent,
// UnityAction), and for TextMeshPro's TextMeshProUGUI. Nothing is drawn; the host reads the values.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        /// <summary>
        /// Unlike Unity's Button, this one has no interactable flag, so nothing here stops onClick
        /// from running.
        /// </summary>
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace TMPro
{
    public enum TextOverflowModes { Overflow, Ellipsis, Truncate }

    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public bool enableAutoSizing;
        public float fontSize = 36;
        public TextOverflowModes overflowMode;
        public void SetText(string sourceText) { text = sourceText; }
    }
}
