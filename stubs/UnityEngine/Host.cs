// Stand-in for the Unity engine: the host that loads scenes, runs the frames and calls the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double at;
            public int frame;
        }

        public static Action<int> Builder;
        public static readonly List<string> Lines = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static double time;
        internal static int scene;
        internal static int? sceneToLoad;
        private static HashSet<KeyCode> next = new HashSet<KeyCode>();
        private static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool loading;
        private static int frame;

        public static void Load(int index)
        {
            sceneToLoad = null;
            foreach (GameObject g in objects.ToArray())
            {
                Kill(g);
            }
            scene = index;
            Log("scene " + index + " loaded");
            loading = true;
            Builder(index);
            loading = false;
            foreach (Behaviour b in All<Behaviour>(true).ToArray())
            {
                Refresh(b);
            }
        }

        public static void Press(KeyCode key)
        {
            next.Add(key);
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--)
            {
                Frame();
            }
        }

        public static void Set(Object target, string field, object value)
        {
            Fields(target.GetType()).First(f => f.Name == field).SetValue(target, value);
        }

        /// <summary>
        /// Each frame sends Start, FixedUpdate, the trigger messages and Update, then advances
        /// coroutines. LateUpdate and OnTriggerStay are never sent, unlike in Unity.
        /// </summary>
        private static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            (down, next) = (next, new HashSet<KeyCode>());
            foreach (MonoBehaviour b in All<MonoBehaviour>().ToArray())
            {
                if (b.on && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Each("FixedUpdate");
            foreach (Rigidbody body in All<Rigidbody>().ToArray())
            {
                body.Step();
            }
            Touch();
            Each("Update");
            foreach (AI.NavMeshAgent agent in All<AI.NavMeshAgent>().ToArray())
            {
                agent.Step();
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed)
                {
                    routines.Remove(r);
                }
                else if (r.frame < frame && r.at <= time + 1e-6)
                {
                    Step(r);
                }
            }
            foreach (Object o in doomed.ToArray())
            {
                Kill(o);
            }
            doomed.Clear();
            if (sceneToLoad is int index)
            {
                Load(index);
            }
        }

        private static void Each(string message)
        {
            foreach (MonoBehaviour b in All<MonoBehaviour>().ToArray())
            {
                if (b.on && b.started)
                {
                    Send(b, message);
                }
            }
        }

        /// <summary>
        /// Only SphereCollider pairs produce trigger messages here, judged by centre distance
        /// against the summed radii, and no Rigidbody is needed. Unity handles every collider shape
        /// and needs a Rigidbody on one of the pair.
        /// </summary>
        private static void Touch()
        {
            SphereCollider[] colliders = All<SphereCollider>().ToArray();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    SphereCollider a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger)
                        && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in now.Except(touching).ToArray())
            {
                Tell(a, b, "OnTriggerEnter");
            }
            foreach (var (a, b) in touching.Except(now).Where(p => colliders.Contains(p.Item1) && colliders.Contains(p.Item2)).ToArray())
            {
                Tell(a, b, "OnTriggerExit");
            }
            touching = now;
        }

        private static void Tell(Collider a, Collider b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    Send(script, message, other);
                }
            }
        }

        internal static void Step(Routine r)
        {
            routines.Remove(r);
            if (!r.steps.MoveNext())
            {
                return;
            }
            r.at = time + (r.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
            r.frame = frame;
            routines.Add(r);
        }

        private static void Kill(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            o.destroyed = true;
            if (o is GameObject g)
            {
                objects.Remove(g);
                foreach (Component c in g.components.ToArray())
                {
                    Kill(c);
                }
                foreach (Transform child in g.transform.children.ToArray())
                {
                    Kill(child.gameObject);
                }
            }
            else if (o is Behaviour b)
            {
                Refresh(b);
            }
        }

        internal static void Refresh(GameObject g)
        {
            foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
            {
                Refresh(b);
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Refresh(Behaviour b)
        {
            bool live = !loading && !b.destroyed && b.gameObject.activeInHierarchy;
            if (live && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool on = live && b.enabled;
            if (on != b.on)
            {
                b.on = on;
                Send(b, on ? "OnEnable" : "OnDisable");
            }
        }

        internal static IEnumerable<T> All<T>(bool inactive = false)
        {
            return objects.ToArray().Where(g => inactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());
        }

        internal static object Send(object target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                methods[key] = m = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        internal static void Log(string text)
        {
            if (loading)
            {
                return;
            }
            string line = FormattableString.Invariant($"{time,7:F2} {text}");
            Lines.Add(line);
            Console.WriteLine(line);
        }
    }
}
