// A plain stand-in for the Unity engine, which cannot be had here: only the members that src/ and the
// start call. It renders nothing and simulates no forces; PlayerLoop runs the frames the engine would.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal virtual GameObject owner => null;
        public static void Destroy(Object obj)
        {
            // Unity destroys at the end of the frame and, given a component, removes only that
            // component; this stub destroys the whole owning object at once.
            obj.owner.destroyed = true;
            PlayerLoop.scene.Remove(obj.owner);
        }
        static Object Live(Object obj) => obj is null || obj.owner is { destroyed: true } ? null : obj;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Live(a), Live(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object obj) => obj is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal override GameObject owner => gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class GameObject : Object
    {
        internal bool destroyed;
        internal readonly List<Component> components = new List<Component>();
        public string tag;
        public int layer;
        public Transform transform;
        internal override GameObject owner => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            PlayerLoop.Call(component, "Awake", null);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unity throws for a tag that is not defined and skips inactive objects; this stub returns
        /// an empty array and has no inactive objects.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => PlayerLoop.scene.Where(g => g.tag == tag).ToArray();

        /// <summary>
        /// Unity's default options log an error when no component has the method; this stub
        /// silently does nothing.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in components.ToArray())
            {
                PlayerLoop.Call(component, methodName, value);
            }
        }
    }

    public class Transform : Component
    {
        Transform parent;
        Vector3 localPosition;

        public Vector3 position
        {
            // Unity's parent transform also applies rotation and scale; this stub only adds
            // positions.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform parent)
        {
            var world = position;
            this.parent = parent;
            position = world;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class SerializeField : Attribute
    {
    }

    public struct LayerMask
    {
        int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public struct Bounds
    {
        public Vector3 center, size;
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size;
        public bool isTrigger;
        /// <summary>
        /// Unity's bounds include the collider offset and the object's scale; here the centre is
        /// always the transform position.
        /// </summary>
        public Bounds bounds => new Bounds { center = transform.position, size = size };
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public BoxCollider2D collider;
    }

    public static class Physics2D
    {
        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        static BoxCollider2D[] Colliders() => PlayerLoop.scene.SelectMany(g => g.components.OfType<BoxCollider2D>()).ToArray();

        static bool Overlap(Bounds a, Bounds b) =>
            Math.Abs(a.center.x - b.center.x) <= (a.size.x + b.size.x) / 2 && Math.Abs(a.center.y - b.center.y) <= (a.size.y + b.size.y) / 2;

        /// <summary>
        /// Unity rotates the box by the angle and returns the nearest hit; this stub ignores the
        /// angle and returns the first overlapping collider in scene order.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            var sweep = direction * distance;
            var swept = new Bounds { center = origin + sweep * 0.5f, size = new Vector2(size.x + Math.Abs(sweep.x), size.y + Math.Abs(sweep.y)) };
            return new RaycastHit2D { collider = Colliders().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && Overlap(swept, c.bounds)) };
        }

        /// <summary>
        /// Unlike Unity, overlapping solid colliders are never pushed apart; only enter and exit
        /// messages are sent.
        /// </summary>
        internal static void Step()
        {
            var colliders = Colliders();
            for (var i = 0; i < colliders.Length; i++)
            {
                for (var j = i + 1; j < colliders.Length; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null)
                    {
                        continue;
                    }
                    var touching = Overlap(a.bounds, b.bounds);
                    if (touching == contacts.Contains((a, b)))
                    {
                        continue;
                    }
                    if (touching)
                    {
                        contacts.Add((a, b));
                    }
                    else
                    {
                        contacts.Remove((a, b));
                    }
                    var trigger = a.isTrigger || b.isTrigger;
                    var message = (trigger ? "OnTrigger" : "OnCollision") + (touching ? "Enter2D" : "Exit2D");
                    a.gameObject.SendMessage(message, trigger ? b : new Collision2D { gameObject = b.gameObject });
                    b.gameObject.SendMessage(message, trigger ? a : new Collision2D { gameObject = a.gameObject });
                }
            }
        }

        internal static void Forget() => contacts.Clear();
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// Unity plays audio and prints nothing; here the printed line is what the tests check.
        /// </summary>
        public void Play() => Console.WriteLine(gameObject.name + " plays its sound");
    }

    public static class Resources
    {
        // Slices Resources/<path>.png into square frames in one row, named as the engine names a sliced sheet.
        public static T[] LoadAll<T>(string path) where T : Sprite, new()
        {
            var png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png"));
            var frames = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)) / BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20));
            // Unity returns the sprites as sliced in the import settings and an empty array for a
            // missing path; this stub throws when the file is missing and returns sprites with
            // only a name.
            return Enumerable.Range(0, frames).Select(i => new T { name = path + "_" + i }).ToArray();
        }
    }

    /// <summary>
    /// What the engine runs by itself: the scene's objects and one frame of its player loop.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();

        internal static void Call(object target, string methodName, object value)
        {
            var method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
        }

        public static void Run(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start", null);
            }
            Physics2D.Step();
            foreach (var behaviour in Behaviours())
            {
                Call(behaviour, "Update", null);
            }
        }

        static MonoBehaviour[] Behaviours() => scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        // Destroys every object and forgets its contacts, as loading a new scene does.
        public static void Clear()
        {
            foreach (var gameObject in scene.ToArray())
            {
                Object.Destroy(gameObject);
            }
            Physics2D.Forget();
        }
    }
}
