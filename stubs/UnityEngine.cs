// Stand-in for the Unity engine, which can't be had here: only the few classes that the actions
// and their host use, with no scene, no rendering and no frame loop of its own.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Destroys a GameObject with its components, or one component.</summary>
        public static void Destroy(Object obj)
        {
            obj.OnDestroy();
        }

        protected virtual void OnDestroy()
        {
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        protected override void OnDestroy()
        {
            gameObject.components.Remove(this);
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        /// <summary>The first component of type T on this GameObject, else null.</summary>
        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        protected override void OnDestroy()
        {
            foreach (Component component in components.ToArray())
            {
                Destroy(component);
            }
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>Interpolates from a to b, with t clamped to [0, 1].</summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public override string ToString()
        {
            return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
        }
    }
}
