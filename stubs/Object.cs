// Stand-in for the Unity engine, not its code: the object model that the game's scripts call,
// 2D only (x and y, rotation about z). Engine.cs runs the frames.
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
        internal bool destroyed;
        public virtual string name { get; set; }

        // A destroyed object counts as null, as in the engine.
        static bool Alive(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        static GameObject Owner(Object obj)
        {
            return obj as GameObject ?? ((Component)obj).gameObject;
        }

        // The object leaves at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Destroying a component removes its whole GameObject here, whereas Unity's Destroy
            // removes just that component.
            Engine.destroying.Add(Owner(obj));
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            Owner(obj).kept = true;
        }

        public static T FindFirstObjectByType<T>() where T : Object
        {
            return Engine.Live<T>().FirstOrDefault();
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            // Components after the Transform are copied shallow, along with their awake and
            // started flags, so copied scripts get no Awake or Start; children are not copied and
            // the copy sits at the world origin, unlike Unity, which copies the hierarchy at the
            // original's local place.
            foreach(Component component in original.components.Skip(1))
            {
                copy.components.Add(component.CopyTo(copy));
            }
            copy.transform.SetParent(parent);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform;
        public string tag = "Untagged";
        public int layer;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake and Start wait for the next Engine.Frame, whereas Unity calls Awake inside
            // AddComponent.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            // includeInactive is not read, and nothing here is ever inactive.
            return components.OfType<T>().Concat(Engine.objects.Where(o => o.transform.parent == transform)
                .SelectMany(o => o.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }

        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
        // Each running coroutine with the scaled time it still waits.
        internal readonly Dictionary<IEnumerator, float> coroutines = new Dictionary<IEnumerator, float>();

        public void StartCoroutine(IEnumerator routine)
        {
            // Returns no Coroutine handle, unlike Unity.
            Resume(routine);
        }

        void Resume(IEnumerator routine)
        {
            if(routine.MoveNext())
            {
                coroutines[routine] = (routine.Current as WaitForSeconds)?.seconds ?? 0;
            }
            else
            {
                coroutines.Remove(routine);
            }
        }

        internal void RunCoroutines()
        {
            foreach(IEnumerator routine in coroutines.Keys.ToList())
            {
                coroutines[routine] -= Time.deltaTime;
                if(coroutines[routine] <= 0.0001f)
                {
                    Resume(routine);
                }
            }
        }

        public static void print(object message)
        {
            Debug.Log(message);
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

    /// <summary>
    /// Position, turn and scale relative to the parent; a child follows its parent's moves, turns and
    /// scale.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parent;
        Vector3 localPosition;
        float localAngle;
        public Vector3 localScale = new Vector3(1, 1, 1);

        internal Vector3 lossyScale => parent is null ? localScale : Scaled(localScale, parent.lossyScale, false);
        float angle => localAngle + (parent is null ? 0 : parent.angle);

        public Vector3 position
        {
            get { return parent is null ? localPosition : parent.ToWorld(localPosition); }
            set { localPosition = parent is null ? value : parent.ToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, angle); }
            set { localAngle = value.angle - (parent is null ? 0 : parent.angle); }
        }

        public Vector3 up => Rotated(new Vector3(0, 1), angle);

        public void Rotate(float x, float y, float z)
        {
            // Only the z turn is applied; x and y are ignored.
            localAngle += z;
        }

        // Keeps the world position, rotation and scale.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            parent = newParent;
            localScale = parent is null ? worldScale : Scaled(worldScale, parent.lossyScale, true);
            position = worldPosition;
            rotation = worldRotation;
        }

        Vector3 ToWorld(Vector3 point)
        {
            Vector3 inParent = localPosition + Rotated(Scaled(point, localScale, false), localAngle);
            return parent is null ? inParent : parent.ToWorld(inParent);
        }

        Vector3 ToLocal(Vector3 point)
        {
            Vector3 inParent = parent is null ? point : parent.ToLocal(point);
            return Scaled(Rotated(inParent - localPosition, -localAngle), localScale, true);
        }

        static Vector3 Scaled(Vector3 v, Vector3 scale, bool divide)
        {
            return divide ? new Vector3(v.x / scale.x, v.y / scale.y) : new Vector3(v.x * scale.x, v.y * scale.y);
        }

        static Vector3 Rotated(Vector3 v, float degrees)
        {
            float cos = MathF.Cos(degrees / Mathf.Rad2Deg), sin = MathF.Sin(degrees / Mathf.Rad2Deg);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }
    }
}
