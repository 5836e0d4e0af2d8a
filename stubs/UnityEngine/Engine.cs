// Host's part of the stand-in for Unity (the engine is not on these machines): the scene and the
// frame loop that Unity's player would run. The example and the tests step it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<(GameObject obj, float time)> doomed = new List<(GameObject, float)>();
        static float fixedTime;
        internal static int frame;

        internal static void Add(GameObject obj)
        {
            scene.Add(obj);
        }

        internal static void Doom(GameObject obj, float time)
        {
            doomed.Add((obj, time));
        }

        internal static T[] Live<T>() where T : Object
        {
            return scene.Where(obj => !obj.isDestroyed)
                .SelectMany(obj => typeof(T) == typeof(GameObject) ? new Object[] { obj } : obj.components.ToArray())
                .OfType<T>().ToArray();
        }

        /// <summary>Steps one frame of deltaTime seconds.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            StartNew();
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                Send("FixedUpdate");
                foreach (var body in Live<Rigidbody2D>())
                {
                    body.Simulate();
                }
            }
            Send("Update");
            foreach (var behaviour in Live<MonoBehaviour>().Where(behaviour => behaviour.started))
            {
                behaviour.StepCoroutines();
            }
            // What Update and the coroutines made is started before the draw, as the player does.
            StartNew();
            foreach (var camera in Live<Camera>())
            {
                Camera.current = camera;
                // OnWillRenderObject goes to every started behaviour once per live camera; Unity
                // sends it only to objects with a renderer that camera sees.
                Send("OnWillRenderObject");
                Send("OnRenderObject");
            }
            Camera.current = null;
            // Objects due for destruction are removed here, after the draw messages, whereas Unity
            // removes them before rendering.
            DestroyDue(Time.time);
        }

        /// <summary>Destroys everything and sets the clock back to 0, for tests.</summary>
        public static void Reset()
        {
            foreach (var obj in scene.ToArray())
            {
                Object.Destroy(obj);
            }
            DestroyDue(float.MaxValue);
            Time.time = 0f;
            fixedTime = 0f;
        }

        static void StartNew()
        {
            foreach (var behaviour in Live<MonoBehaviour>().Where(behaviour => !behaviour.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
        }

        static void Send(string message)
        {
            foreach (var behaviour in Live<MonoBehaviour>().Where(behaviour => behaviour.started))
            {
                behaviour.Send(message);
            }
        }

        static void DestroyDue(float time)
        {
            foreach (var entry in doomed.Where(entry => entry.time <= time).ToArray())
            {
                doomed.Remove(entry);
                if (entry.obj.isDestroyed)
                {
                    continue;
                }
                foreach (var component in entry.obj.components)
                {
                    component.Send("OnDestroy");
                }
                entry.obj.isDestroyed = true;
                scene.Remove(entry.obj);
            }
        }
    }
}
