// Stand-in for the Unity engine (UnityEngine): only the members that the scene and the platform's stand-ins use.
// FrameLoop stands in for the engine's player loop: it keeps its own clock, and each Step advances that clock and
// resumes every running coroutine once.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace UnityEngine
{
    public class Object
    {
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
    }

    public class Transform : Component
    {
        /// <summary>
        /// These are plain fields here, unlike Unity's Transform properties, so one component such
        /// as eulerAngles.Y can be assigned directly.
        /// </summary>
        public Vector3 position;
        // Rotation as Euler angles in degrees.
        public Vector3 eulerAngles;
    }

    public class GameObject : Object
    {
        public readonly FrameLoop loop;
        public readonly Transform transform;
        readonly List<Component> components = new List<Component>();
        readonly List<GameObject> children = new List<GameObject>();

        public GameObject(FrameLoop loop)
        {
            this.loop = loop;
            transform = AddComponent<Transform>();
        }

        public GameObject(GameObject parent) : this(parent.loop)
        {
            parent.children.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!activeSelf && !includeInactive)
                return default;
            var found = GetComponent<T>();
            return found != null ? found : children.Select(child => child.GetComponentInChildren<T>(includeInactive)).FirstOrDefault(c => c != null);
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine) => gameObject.loop.StartCoroutine(routine);
    }

    public class Coroutine
    {
        internal readonly IEnumerator routine;
        internal bool done;
        internal double until;

        internal Coroutine(IEnumerator routine) => this.routine = routine;
    }

    /// <summary>
    /// The stub measures this wait on the frame loop's own clock and resumes the coroutine on the
    /// first Step at or past it, unlike Unity, which uses unscaled real time.
    /// </summary>
    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    public record struct Color(float r, float g, float b, float a);

    public class FrameLoop
    {
        readonly List<Coroutine> running = new List<Coroutine>();

        public double time { get; private set; }
        public float deltaTime { get; private set; }

        // Runs the routine at once up to its first yield; the following steps resume it.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            Resume(coroutine);
            if (!coroutine.done)
                running.Add(coroutine);
            return coroutine;
        }

        public void Step(double seconds)
        {
            deltaTime = (float) seconds;
            time += seconds;
            foreach (var coroutine in running.ToArray())
            {
                var waitsFor = coroutine.routine.Current;
                if (waitsFor is Coroutine other ? other.done : waitsFor is not WaitForSecondsRealtime || time >= coroutine.until)
                    Resume(coroutine);
            }
            running.RemoveAll(coroutine => coroutine.done);
        }

        void Resume(Coroutine coroutine)
        {
            coroutine.done = !coroutine.routine.MoveNext();
            if (coroutine.routine.Current is WaitForSecondsRealtime wait)
                coroutine.until = time + wait.seconds;
        }
    }
}
