// Stand-in for the Unity engine: objects, components and the scripts' base class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Copies every field of each component, clearing delegates and pointing references to
        /// copied objects at their copies. Unity copies only serialized fields and leaves the rest
        /// at their defaults.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, null, map);
            clone.name = original.name + "(Clone)";
            foreach (Component component in map.Values.OfType<Component>())
            {
                foreach (var field in Host.Fields(component.GetType()))
                {
                    object value = field.GetValue(component);
                    if (value is Delegate)
                    {
                        field.SetValue(component, null);
                    }
                    else if (value is Object known && map.TryGetValue(known, out Object mine))
                    {
                        field.SetValue(component, mine);
                    }
                }
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            // The root copy is always shown, while Unity keeps the original's active state, so a
            // hidden original gives a hidden clone there.
            clone.SetActive(true);
            return clone;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = parent != null && original.active };
            Transform from = original.transform, to = copy.transform;
            to.parent = parent;
            (to.localPosition, to.localScale, to.right, to.up, to.ahead) = (from.localPosition, from.localScale, from.right, from.up, from.ahead);
            map[original] = copy;
            map[from] = to;
            foreach (Component component in original.components.Skip(1))
            {
                var twin = (Component)component.MemberwiseClone();
                twin.gameObject = copy;
                if (twin is Behaviour behaviour)
                {
                    behaviour.awoken = behaviour.on = behaviour.started = false;
                }
                copy.components.Add(twin);
                map[component] = twin;
            }
            foreach (Transform child in from.children)
            {
                Copy(child.gameObject, to, map);
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            Host.doomed.Add(obj);
        }

        public static T FindObjectOfType<T>()
        {
            return Host.All<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>()
        {
            return Host.All<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Takes any string, where Unity throws for a tag the project does not define.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            Host.Log(name + (value ? ": shown" : ": hidden"));
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is Behaviour behaviour)
            {
                Host.Refresh(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool TryGetComponent<T>(out T component)
        {
            return gameObject.TryGetComponent(out component);
        }

        internal void Log(string text)
        {
            Host.Log(gameObject.name + ": " + text);
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken, on, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                Host.Refresh(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing, unlike Unity's, which returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Host.Step(new Host.Routine { owner = this, steps = routine });
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)Host.Send(this, methodName));
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(Later(methodName, time));
        }

        private IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Host.Send(this, methodName);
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

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Vector3 right = new Vector3(1, 0, 0), up = new Vector3(0, 1, 0), ahead = new Vector3(0, 0, 1);
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 keep = position, r = World(right), u = World(up), f = World(ahead);
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = keep;
                SetWorldAxes(r, u, f);
            }
        }

        public Vector3 position
        {
            // Parent scale is never applied here, so localScale doesn't affect world positions as
            // it does in Unity.
            get => parent == null ? localPosition : parent.position + parent.Turn(localPosition);
            set => localPosition = parent == null ? value : parent.Unturn(value - parent.position);
        }

        public Vector3 forward
        {
            get => World(ahead);
            set
            {
                Vector3 f = value.normalized;
                Vector3 r = Vector3.Cross(new Vector3(0, 1, 0), f).normalized;
                SetWorldAxes(r, Vector3.Cross(f, r), f);
            }
        }

        /// <summary>
        /// Set-only and internal, unlike Unity's public, readable rotation.
        /// </summary>
        internal Quaternion rotation
        {
            set => SetWorldAxes(value * new Vector3(1, 0, 0), value * new Vector3(0, 1, 0), value * new Vector3(0, 0, 1));
        }

        private Vector3 World(Vector3 axis)
        {
            return parent == null ? axis : parent.Turn(axis);
        }

        private Vector3 Turn(Vector3 v)
        {
            return World(right) * v.x + World(up) * v.y + World(ahead) * v.z;
        }

        private Vector3 Unturn(Vector3 v)
        {
            return new Vector3(Vector3.Dot(v, World(right)), Vector3.Dot(v, World(up)), Vector3.Dot(v, World(ahead)));
        }

        private void SetWorldAxes(Vector3 r, Vector3 u, Vector3 f)
        {
            (right, up, ahead) = parent == null ? (r, u, f) : (parent.Unturn(r), parent.Unturn(u), parent.Unturn(f));
        }
    }
}
