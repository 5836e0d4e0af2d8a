// Stand-in for Unity's GameObject, Component and Transform (the engine is not on these machines).
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isDestroyed;
        readonly bool inScene;

        public Transform transform { get; internal set; }

        public GameObject(string name) : this(name, true)
        {
        }

        GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = AddComponent<Transform>();
            if (inScene)
            {
                Engine.Add(this);
            }
        }

        /// <summary>Host: a prefab, which is not in the scene and gets no messages; only its copies do.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, false);
        }

        internal override bool destroyed
        {
            get { return isDestroyed; }
        }

        /// <summary>Host: adds a component; on an object in the scene it is woken at once.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            if (inScene)
            {
                component.Send("Awake");
            }
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var component in components.ToArray())
            {
                received |= component.Send(methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                // A missing receiver throws here, whereas Unity logs an error and carries on.
                throw new System.MissingMethodException("SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }
    }

    public class Component : Object
    {
        static readonly Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        internal override bool destroyed
        {
            get { return gameObject.isDestroyed; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component CloneFor(GameObject owner)
        {
            var clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }

        /// <summary>Calls the method of that name, public or private, if this component has one.</summary>
        internal bool Send(string methodName, object value = null)
        {
            var key = (GetType(), methodName);
            if (!messages.TryGetValue(key, out var method))
            {
                method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[key] = method;
            }
            if (method == null)
            {
                return false;
            }
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            // An exception from a message method reaches the caller and stops the rest of the
            // frame, whereas Unity logs it and goes on with the other scripts.
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            return true;
        }
    }

    public class Transform : Component
    {
        Vector3 upAxis = Vector3.up;

        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        /// <summary>Setting it turns the object so that its up axis points along the vector.</summary>
        public Vector3 up
        {
            get { return upAxis; }
            // Only the vector is kept, with no rotation behind it, whereas Unity's setter turns
            // the transform's rotation.
            set { upAxis = value.normalized; }
        }
    }
}
