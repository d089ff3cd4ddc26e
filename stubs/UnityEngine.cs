// A plain stand-in for the Unity engine, which is not on these machines. It holds only the members
// that the scripts and the host call: vectors, components, transforms and box ray casts do their real
// work; it draws nothing and simulates no vehicle physics (the host sets wheel rpm and velocity).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => this / magnitude;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
    }

    public static class Time
    {
        public static float deltaTime = 0.02f;              // Seconds per frame, set by the host (Engine)
    }

    public static class Debug
    {
        // There is no scene view, so nothing is drawn (Engine)
        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }
    }

    public static class Input
    {
        // What the keyboard would give, set by the host (Engine)
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttons = new HashSet<string>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
    }

    public class GameObject
    {
        readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject()
        {
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is BoxCollider box)
            {
                Physics.colliders.Add(box);
            }
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        // Calls the method on each component; the most derived declaration, private ones too (Engine)
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                for (Type type = component.GetType(); type != null; type = type.BaseType)
                {
                    MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        method.Invoke(component, null);
                        break;
                    }
                }
            }
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        Vector3 eulerAngles;
        public Vector3 position;

        // Degrees, each kept in [0, 360) (Engine)
        public Vector3 localEulerAngles
        {
            get => eulerAngles;
            set => eulerAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        public Vector3 right => Turn(new Vector3(1, 0, 0));
        public Vector3 up => Turn(new Vector3(0, 1, 0));
        public Vector3 forward => Turn(new Vector3(0, 0, 1));

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localEulerAngles = eulerAngles + new Vector3(xAngle, yAngle, zAngle);
        }

        public Vector3 InverseTransformDirection(Vector3 direction) => Spin(Spin(Spin(direction, -eulerAngles.y, 2, 0), -eulerAngles.x, 1, 2), -eulerAngles.z, 0, 1);
        public Vector3 InverseTransformPoint(Vector3 point) => InverseTransformDirection(point - position);

        // Local to world: about z, then x, then y (Engine)
        Vector3 Turn(Vector3 direction) => Spin(Spin(Spin(direction, eulerAngles.z, 0, 1), eulerAngles.x, 1, 2), eulerAngles.y, 2, 0);

        // Turns axis a toward axis b by the angle in degrees (Engine)
        static Vector3 Spin(Vector3 v, float degrees, int a, int b)
        {
            double radians = degrees * Math.PI / 180;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            float[] p = { v.x, v.y, v.z };
            float pa = p[a];
            p[a] = pa * cos - p[b] * sin;
            p[b] = pa * sin + p[b] * cos;
            return new Vector3(p[0], p[1], p[2]);
        }

        static float Wrap(float degrees) => (degrees % 360 + 360) % 360;
    }

    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 centerOfMass;
        public Vector3 velocity;                            // Set by the host, as the physics would (Engine)
        public float mass = 1;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force / mass;
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        // The stand-in's scene; a host clears it to start empty (Engine)
        public static readonly List<BoxCollider> colliders = new List<BoxCollider>();

        // The nearest box ahead of the origin within maxDistance; a ray starting inside a box misses it (Engine)
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            direction = direction.normalized;
            float nearest = float.PositiveInfinity;
            foreach (BoxCollider box in colliders)
            {
                Vector3 low = box.transform.position + box.center - box.size / 2, high = low + box.size;
                float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
                float[] min = { low.x, low.y, low.z }, max = { high.x, high.y, high.z };
                float enter = 0, exit = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    if (d[i] == 0)
                    {
                        if (o[i] < min[i] || o[i] > max[i])
                        {
                            exit = -1;
                        }
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    inside &= Math.Min(t1, t2) < 0;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (!inside && enter <= exit && enter < nearest)
                {
                    nearest = enter;
                }
            }
            hitInfo = new RaycastHit { point = origin + direction * nearest };
            return nearest <= maxDistance;
        }
    }

    public struct WheelHit
    {
        public Vector3 point;
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public class WheelCollider : Component
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public float rpm;                                   // Set by the host, as the physics would (Engine)
        public float steerAngle, motorTorque, brakeTorque;
        public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { stiffness = 1 };
        public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1 };

        // A ray down from the wheel, as far as the wheel and its suspension reach (Engine)
        public bool GetGroundHit(out WheelHit hit)
        {
            bool grounded = Physics.Raycast(transform.position, -transform.up, out RaycastHit rayHit, radius + suspensionDistance);
            hit = new WheelHit { point = rayHit.point };
            return grounded;
        }
    }
}
