// Stand-in for the Unity engine (not Unity's code): objects, components, transforms and behaviours,
// written from the calls that the game's scripts make. The frame, waking and scenes are run by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using M = System.Numerics.Matrix4x4;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        /// <summary>A component's name is its object's.</summary>
        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && !this;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Host.Clone(original, position, rotation);
        public static void Destroy(Object obj) { if (obj) Host.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);

        /// <summary>Keeps the object's root through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject ?? (target as Component)?.gameObject).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.persistent = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, persistent;
        /// <summary>
        /// Any string is kept as a tag in this stub, unlike Unity, which throws when a tag that is
        /// not defined in the project is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Host.objects.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform { get; private set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T), true);

        internal Component AddComponent(Type type, bool wake)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is Transform t)
            {
                // A RectTransform takes the Transform's place, keeping its parent and children.
                var old = transform;
                if (old != null)
                {
                    t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
                    t.parentT = old.parentT;
                    if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = t;
                    foreach (var child in old.children) { child.parentT = t; t.children.Add(child); }
                    components.Remove(old);
                    old.destroyed = true;
                }
                transform = t;
                components.Insert(0, t);
                return t;
            }
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Host.behaviours.Add(b);
                if (wake && !Host.Deferred && activeInHierarchy && !asset) Host.Wake();
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        /// <summary>Host: all of the object's components of a type.</summary>
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>Self first, then the children depth first; active objects only.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null && t.gameObject.activeInHierarchy) return found;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was && !activeInHierarchy) Host.coroutines.RemoveAll(c => c.owner.transform.IsUnder(transform));
            if (!was && activeInHierarchy && !Host.Deferred) Host.Wake();
        }

        /// <summary>Active objects in the scene only.</summary>
        public static GameObject Find(string name) => Host.Live().FirstOrDefault(o => o.name == name);
        /// <summary>
        /// A tag that no object carries gives an empty array here, even if the tag is not defined,
        /// unlike Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live().Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so turning it on or off calls no OnEnable or OnDisable,
        /// unlike Unity, where enabled is a property that sends those messages.
        /// </summary>
        public bool enabled = true;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        M LocalMatrix => M.CreateScale(localScale) * M.CreateFromQuaternion(localRotation) * M.CreateTranslation(localPosition);
        M WorldMatrix => parentT == null ? LocalMatrix : LocalMatrix * parentT.WorldMatrix;

        public Vector3 position
        {
            get { var m = WorldMatrix; return new Vector3(m.M41, m.M42, m.M43); }
            set
            {
                if (parentT == null || !M.Invert(parentT.WorldMatrix, out var inverse)) localPosition = value;
                else localPosition = System.Numerics.Vector3.Transform(value, inverse);
            }
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        internal Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Transform parent
        {
            get => parentT;
            set => SetParent(value);
        }

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = newParent;
            newParent?.children.Add(this);
            position = pos;
            rotation = rot;
            var ps = newParent == null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(ps.x != 0 ? scale.x / ps.x : scale.x, ps.y != 0 ? scale.y / ps.y : scale.y, ps.z != 0 ? scale.z / ps.z : scale.z);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>Turns in local space.</summary>
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        internal bool IsUnder(Transform root)
        {
            for (var t = this; t != null; t = t.parentT) if (ReferenceEquals(t, root)) return true;
            return false;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Plain fields with no layout behind them here, so changing them moves or sizes nothing,
        /// unlike Unity, where they set the rect the transform covers.
        /// </summary>
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => Host.StartRoutine(this, (IEnumerator)Host.Send(this, methodName), methodName);

        /// <summary>Stops those started under that name; one that stops itself ends at once.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (var c in Host.coroutines.Where(c => c.owner == this && c.name == methodName)) c.stopped = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Host.coroutines.Where(c => c.owner == this)) c.stopped = true;
        }

        /// <summary>
        /// Writes straight to the console in this stub, unlike Unity, where print logs through
        /// Debug.Log to the player log and editor console.
        /// </summary>
        public static void print(object message) => Console.WriteLine(message);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal object wait;
        internal bool stopped;
        internal int frame, fixedStep;
        internal long pass;
        internal float at;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// The type passed in is dropped, and AddComponent never reads this attribute, so no required
    /// component is added. Unity, by contrast, adds the required component to the object along with
    /// the script.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
