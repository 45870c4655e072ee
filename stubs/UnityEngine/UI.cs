// Stands in for UnityEngine.UI and UnityEngine.Events: Text, Image, Button (its onClick holds the listeners
// the scene builder wires, by target and method name as Unity's inspector does, so that a copied prefab calls
// its own copy), Canvas and CanvasScaler. Nothing is drawn: the host's `look` reads these.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object Target;
        public string MethodName;
        public Object ObjectArgument;
        public bool HasArgument;
    }

    public class UnityEvent
    {
        private readonly List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        /// <summary>What the inspector wires: a method of the target (a component or object), with an optional object argument.</summary>
        public void AddPersistentListener(Object target, string methodName) =>
            _persistentCalls.Add(new PersistentCall { Target = target, MethodName = methodName });
        public void AddPersistentListener(Object target, string methodName, Object argument) =>
            _persistentCalls.Add(new PersistentCall { Target = target, MethodName = methodName, ObjectArgument = argument, HasArgument = true });

        public void Invoke()
        {
            foreach (PersistentCall call in _persistentCalls.ToList())
            {
                if (!call.Target) continue;
                MethodInfo m = Messages.Find(call.Target.GetType(), call.MethodName, call.HasArgument ? 1 : 0)
                    ?? throw new MissingMethodException(call.Target.GetType().Name, call.MethodName);
                Messages.Invoke(m, call.Target, call.HasArgument ? new object[] { call.ObjectArgument } : new object[0]);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A tap on the button: nothing when it is disabled or inactive.</summary>
        public bool Tap()
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            onClick.Invoke();
            return true;
        }
    }

    /// <summary>Lines up its active children from left to right, centred, as Unity's layout group does.</summary>
    public class HorizontalLayoutGroup : Behaviour
    {
        public float spacing { get; set; } = 20f;

        internal override void EngineTick()
        {
            var children = transform._children.Where(c => c.gameObject.activeSelf).ToList();
            float Width(Transform t) => t is RectTransform r ? r.sizeDelta.x * t.localScale.x : 0f;
            float x = -(children.Sum(Width) + spacing * Math.Max(0, children.Count - 1)) / 2f;
            foreach (Transform child in children)
            {
                child.localPosition = new Vector3(x + Width(child) / 2f, child.localPosition.y, child.localPosition.z);
                x += Width(child) + spacing;
            }
        }
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(2048, 1536);
        public float matchWidthOrHeight { get; set; }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}
