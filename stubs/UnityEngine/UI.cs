// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): text, images and
// buttons with run-time and persistent (scene-saved) click listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        /// <summary>Listeners saved with the scene: a target object and the name of its public method.</summary>
        internal List<(Object target, string method)> persistent = new List<(Object, string)>();

        public void AddPersistentListener(Object target, string method) => persistent.Add((target, method));

        internal void Remap(Dictionary<Object, Object> map)
        {
            for (int i = 0; i < persistent.Count; i++)
                if (map.TryGetValue(persistent[i].target, out var t)) persistent[i] = (t, persistent[i].method);
        }

        protected void InvokePersistent()
        {
            foreach (var (target, method) in persistent.ToArray())
            {
                try { target.GetType().GetMethod(method, Type.EmptyTypes).Invoke(target, null); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            InvokePersistent();
            foreach (var l in listeners.ToArray()) l();
        }
        /// <summary>A copy for Instantiate: persistent listeners only.</summary>
        internal UnityEvent CopyPersistent()
        {
            var e = (UnityEvent)MemberwiseClone();
            e.listeners = new List<UnityAction>();
            e.persistent = new List<(Object, string)>(persistent);
            return e;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    /// <summary>
    /// This adds nothing, unlike Unity's Outline effect, which draws an outline around the graphic.
    /// </summary>
    public class Outline : MonoBehaviour { }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public Events.UnityEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        /// <summary>Does nothing when disabled, not interactable or not active in the hierarchy.</summary>
        public bool Click()
        {
            if (!enabled || !interactable || !gameObject.activeInHierarchy) return false;
            onClick.Invoke();
            return true;
        }

        internal override void OnCopied()
        {
            base.OnCopied();
            onClick = onClick.CopyPersistent();
        }
    }
}
