// Stand-in for the Unity engine: events, the UI button and the text label.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace TMPro
{
    /// <summary>
    /// TMP_Text is concrete here; in TextMesh Pro it is abstract.
    /// </summary>
    public class TMP_Text : Component
    {
        public string text;

        public void SetText(string text)
        {
            this.text = text;
        }
    }
}
