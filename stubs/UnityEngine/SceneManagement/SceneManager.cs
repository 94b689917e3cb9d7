// Stand-in for the engine (not on these machines): the scene list that Application.LoadLevel
// loads from, and the frame loop that calls the scripts' message methods and coroutines in the
// engine's order. AddScene and RunFrame are the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float resumeTime;
            public int frame;
        }

        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        static bool building;
        static float time;
        static int frame;
        internal static int loaded;

        /// <summary>Registers a scene in build order; build makes its objects.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        internal static void Load(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
                throw new ArgumentException("no scene named " + name);
            Load(index);
        }

        /// <summary>Replaces every object of the old scene; all are built before any Awake runs.</summary>
        internal static void Load(int index)
        {
            foreach (GameObject go in objects.ToArray())
                Object.Destroy(go);
            coroutines.Clear();
            overlaps.Clear();
            loaded = index;
            building = true;
            scenes[index].build();
            building = false;
            foreach (MonoBehaviour behaviour in Live())
                Awake(behaviour);
        }

        /// <summary>Awake at once for a component added or an object instantiated at run time.</summary>
        internal static void Created(Component component)
        {
            if (!building && component is MonoBehaviour behaviour && behaviour.gameObject.activeInHierarchy)
                Awake(behaviour);
        }

        /// <summary>Runs one frame of deltaTime seconds, scaled by Time.timeScale.</summary>
        public static void RunFrame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Live().Where(b => !b.started))
            {
                if (!behaviour.awoken)
                    Awake(behaviour);
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            if (Time.timeScale > 0)
            {
                Send("FixedUpdate");
                CheckTriggers();
            }
            Send("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(coroutine);
                else if (coroutine.frame < frame && time + 1e-4f >= coroutine.resumeTime && !Step(coroutine))
                    coroutines.Remove(coroutine);
            }
            Send("LateUpdate");
            Input.EndFrame();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            if (Step(coroutine))
                coroutines.Add(coroutine);
        }

        /// <summary>Runs to the next yield: null waits a frame, WaitForSeconds waits scaled time.</summary>
        static bool Step(Coroutine coroutine)
        {
            coroutine.frame = frame;
            if (!coroutine.routine.MoveNext())
                return false;
            coroutine.resumeTime = coroutine.routine.Current is WaitForSeconds wait ? time + wait.seconds : time;
            return true;
        }

        /// <summary>OnTriggerEnter once, on both objects, when a collider first overlaps a trigger.</summary>
        static void CheckTriggers()
        {
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || !a.Overlaps(b))
                        continue;
                    now.Add((a, b));
                    if (overlaps.Contains((a, b)))
                        continue;
                    foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
                        foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                            Send(behaviour, "OnTriggerEnter", other);
                }
            overlaps = now;
        }

        /// <summary>The enabled behaviours of active objects, looked at one by one as the loop goes.</summary>
        static IEnumerable<MonoBehaviour> Live() =>
            objects.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>()
                .Where(b => b && b.enabled && b.gameObject.activeInHierarchy);

        static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken)
                return;
            behaviour.awoken = true;
            Send(behaviour, "Awake");
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in Live().Where(b => b.started))
                Send(behaviour, message);
        }

        static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            try
            {
                Method(behaviour.GetType(), message)?.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static MethodInfo Method(Type type, string name) =>
            type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }
}
