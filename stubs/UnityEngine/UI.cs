// Stand-in for the Unity engine (not rebuilt): UnityEvent and the UI components (Graphic, Image, Text, Button, ScrollRect, GridLayoutGroup)
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Persistent calls are the ones a scene file would hold: Instantiate copies them, pointing targets inside
    // the copied tree at the copies; AddListener calls are runtime only and are not copied.
    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class Call { public Object target; public MethodInfo method; public object arg; public bool hasArg; }
        internal List<Call> persistent = new List<Call>();

        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var c in persistent)
                e.persistent.Add(new Call { target = (Object)Cloner.Copy(c.target, map), method = c.method, arg = Cloner.Copy(c.arg, map), hasArg = c.hasArg });
            return e;
        }

        internal void InvokePersistent(object[] args)
        {
            foreach (var c in persistent.ToArray())
                if (c.target) c.method.Invoke(c.target, BindingFlags.DoNotWrapExceptions, null, c.hasArg ? new[] { c.arg } : args, null);
        }

        /// <summary>
        /// In Unity, persistent listeners are added through UnityEditor.Events.UnityEventTools, not
        /// through the event; this stub offers them on the event itself and accepts only delegates
        /// whose target is a UnityEngine.Object.
        /// </summary>
        public void AddPersistentListener(UnityAction call) => AddPersistent(call, null, false);
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) => AddPersistent(call, argument, true);
        void AddPersistent(Delegate d, object arg, bool hasArg)
        {
            if (!(d.Target is Object target)) throw new ArgumentException("A persistent listener needs a method of a UnityEngine.Object.");
            persistent.Add(new Call { target = target, method = d.Method, arg = arg, hasArg = hasArg });
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var c in calls.ToArray()) c();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        /// <summary>
        /// This is a plain field in this stub, while in Unity it is a property that moves the
        /// content when set and is worked out from the content when read.
        /// </summary>
        public float verticalNormalizedPosition;
    }

    [RequireComponent(typeof(RectTransform))]
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 spacing;
    }
}
