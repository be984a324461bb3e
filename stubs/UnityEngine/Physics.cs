// Stand-in for the Unity engine: colliders, rigid bodies, ray casts and navigation agents.
namespace UnityEngine
{
    /// <summary>
    /// Gravity bodies stop dead at y = 0 in this stub, a floor Unity does not have; in Unity a body
    /// only lands on colliders.
    /// </summary>
    public enum ForceMode
    {
        Impulse
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        private readonly float mass = 1;
        internal Vector3 velocity;

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force * (1 / mass);
        }

        internal void Step()
        {
            if (useGravity)
            {
                velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
            }
            Vector3 p = transform.position + velocity * Time.deltaTime;
            if (useGravity && p.y <= 0)
            {
                p.y = 0;
                velocity = default;
            }
            transform.position = p;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            // Only sphere colliders are tested here, whereas Unity's Raycast hits every collider
            // shape.
            foreach (SphereCollider c in Host.All<SphereCollider>())
            {
                Vector3 toCenter = c.transform.position - origin;
                float along = Vector3.Dot(toCenter, d);
                float depth = along * along - Vector3.Dot(toCenter, toCenter) + c.radius * c.radius;
                float enter = along - (float)System.Math.Sqrt(depth);
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && depth >= 0 && enter >= 0 && enter <= maxDistance)
                {
                    maxDistance = enter;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathInvalid
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        private Vector3? destination;

        public float remainingDistance => destination is Vector3 d ? Vector3.Distance(transform.position, d) : Mathf.Infinity;

        public NavMeshPathStatus pathStatus => destination == null ? NavMeshPathStatus.PathInvalid : NavMeshPathStatus.PathComplete;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public void ResetPath()
        {
            destination = null;
        }

        /// <summary>
        /// The stub agent moves straight at full speed to the destination, with no path, obstacles
        /// or acceleration, unlike Unity's agent.
        /// </summary>
        internal void Step()
        {
            if (!on || !(destination is Vector3 d))
            {
                return;
            }
            Vector3 gap = d - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = gap.magnitude <= step ? d : transform.position + gap.normalized * step;
        }
    }
}
