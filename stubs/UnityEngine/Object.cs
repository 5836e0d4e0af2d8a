// Stand-in for Unity's UnityEngine.Object (the engine is not on these machines): names, prefab
// copies, deferred destruction, and a destroyed object that compares equal to null.
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable 660, 661

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        internal virtual bool destroyed
        {
            get { return false; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = (object)a == null || a.destroyed;
            bool bIsNull = (object)b == null || b.destroyed;
            if (aIsNull || bIsNull)
            {
                return aIsNull && bIsNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        /// <summary>
        /// Copies every component with its field values; fields that point at the original object
        /// or its components point at the copy's. The copy is woken at once and started later.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name + "(Clone)");
            var copies = new Dictionary<Component, Component>();
            copy.components.Clear();
            foreach (var component in original.components)
            {
                var clone = component.CloneFor(copy);
                copies[component] = clone;
                copy.components.Add(clone);
            }
            copy.transform = (Transform)copies[original.transform];
            foreach (var clone in copy.components)
            {
                for (var type = clone.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(clone);
                        if (value == (object)original)
                        {
                            field.SetValue(clone, copy);
                        }
                        else if (value is Component component && copies.TryGetValue(component, out var mapped))
                        {
                            field.SetValue(clone, mapped);
                        }
                    }
                }
            }
            foreach (var clone in copy.components)
            {
                clone.Send("Awake");
            }
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.up = Vector3.up;
            return copy;
        }

        public static void Destroy(GameObject obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(GameObject obj, float t)
        {
            Engine.Doom(obj, Time.time + t);
        }

        /// <summary>Host: the live objects or components of type T.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live<T>();
        }
    }
}
