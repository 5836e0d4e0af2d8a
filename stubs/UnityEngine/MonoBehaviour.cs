// Stand-in for Unity's MonoBehaviour, coroutines and WaitForSeconds (the engine is not on these
// machines). Messages such as Start and Update are found by name and sent by Engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        List<Coroutine> coroutines = new List<Coroutine>();
        internal bool started;

        /// <summary>Runs the routine to its first yield at once; Engine resumes it each frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }

        internal void StepCoroutines()
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutines.Contains(coroutine) && coroutine.due)
                {
                    coroutine.Resume();
                }
            }
            coroutines.RemoveAll(coroutine => coroutine.done);
        }

        internal override Component CloneFor(GameObject owner)
        {
            var clone = (MonoBehaviour)base.CloneFor(owner);
            clone.coroutines = new List<Coroutine>();
            clone.started = false;
            return clone;
        }
    }

    public class Coroutine
    {
        readonly IEnumerator routine;
        float resumeTime;
        int lastFrame;
        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        /// <summary>Once a frame at most, and not before its WaitForSeconds has passed.</summary>
        internal bool due
        {
            get { return lastFrame < Engine.frame && Time.time >= resumeTime; }
        }

        internal void Resume()
        {
            lastFrame = Engine.frame;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            var wait = routine.Current as WaitForSeconds;
            resumeTime = wait == null ? 0f : Time.time + wait.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class ExecuteInEditMode : System.Attribute
    {
    }
}
