// Stand-in for the Unity engine: the math types, GameObjects with their components, sphere
// colliders and the physics queries over them. Rendering and effects are left out. Not part of
// the plugin.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1E-05f ? this / magnitude : zero;

        public void Normalize()
        {
            this = normalized;
        }

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float half = angle * Mathf.Deg2Rad / 2f;
            Vector3 v = axis.normalized * (float)Math.Sin(half);
            return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
        }

        /// <summary>
        /// Turns around z, then x, then y, as the engine does.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        /// <summary>
        /// Only the world's up is supported: the rotation is a yaw, then a pitch.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            float pitch = -(float)Math.Asin(Math.Clamp(f.y, -1f, 1f)) / Mathf.Deg2Rad;
            float yaw = (float)Math.Atan2(f.x, f.z) / Mathf.Deg2Rad;
            return Euler(pitch, yaw, 0f);
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);

        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)s_random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public static class Time
    {
        /// <summary>
        /// A writable field in this stub that only changes when the code sets it, unlike Unity,
        /// where Time.time is read-only and the engine advances it every frame.
        /// </summary>
        public static float time;
    }

    public static class Debug
    {
        /// <summary>
        /// Draws nothing in this stub; in Unity it draws a line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide,
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Only a null reference gives false in this stub, unlike Unity, where a destroyed object
        /// also tests false.
        /// </summary>
        public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null);

        /// <summary>
        /// Works only for GameObjects in this stub. It copies each component with MemberwiseClone,
        /// which is shallow, and calls no Awake on the copies, unlike Unity, which runs Awake on
        /// cloned MonoBehaviours.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject;
            GameObject clone = new GameObject(source.name);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (Component component in source.m_components)
            {
                Component copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.Attach(copy);
            }
            return clone as T;
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public List<Component> m_components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        /// <summary>
        /// Calls a MonoBehaviour's Awake, as the engine does when a component is added.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            Attach(component);
            if (component is MonoBehaviour)
                typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        internal void Attach(Component component)
        {
            m_components.Add(component);
            if (component is Collider collider)
                Physics.m_colliders.Add(collider);
        }

        public T GetComponent<T>()
        {
            // The Transform is held outside the component list in this stub, so
            // GetComponent<Transform>() gives null, unlike Unity, which returns the object's
            // Transform.
            return m_components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public virtual Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public override Transform transform => this;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
    }

    /// <summary>
    /// A sphere of the given radius around its GameObject's position.
    /// </summary>
    public class Collider : Component
    {
        public float radius = 1f;

        public Vector3 center => transform.position;

        public Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 offset = position - center;
            return offset.magnitude <= radius ? position : center + offset.normalized * radius;
        }

        /// <summary>
        /// Gives the point on the sphere itself in this stub, unlike Unity, which uses the
        /// collider's axis-aligned bounding box.
        /// </summary>
        public Vector3 ClosestPointOnBounds(Vector3 position) => ClosestPoint(position);
    }

    public class MeshCollider : Collider
    {
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    /// <summary>
    /// Queries over every collider added so far; layer masks are ignored.
    /// </summary>
    public static class Physics
    {
        public static List<Collider> m_colliders = new List<Collider>();

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return SphereCastAll(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            Vector3 dir = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in m_colliders)
            {
                float reach = collider.radius + radius;
                Vector3 toCenter = collider.center - origin;
                // A collider that already holds the origin is reported at distance 0 by RaycastAll
                // as well in this stub, unlike Unity, whose raycasts miss colliders they start
                // inside. The queryTriggerInteraction argument is ignored here.
                if (toCenter.magnitude <= reach)
                {
                    hits.Add(new RaycastHit { point = origin, distance = 0f, collider = collider });
                    continue;
                }
                // The first distance along the ray at which the cast sphere touches the collider.
                float along = Vector3.Dot(toCenter, dir);
                float missSquared = toCenter.magnitude * toCenter.magnitude - along * along;
                if (along < 0f || missSquared > reach * reach)
                    continue;
                float distance = along - (float)Math.Sqrt(reach * reach - missSquared);
                if (distance > maxDistance)
                    continue;
                Vector3 castCenter = origin + dir * distance;
                hits.Add(new RaycastHit { point = collider.ClosestPoint(castCenter), distance = distance, collider = collider });
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return m_colliders.Where(c => Vector3.Distance(c.center, position) <= c.radius + radius).ToArray();
        }
    }
}
