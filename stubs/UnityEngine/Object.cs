// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): Unity is not rebuilt, this lets the game's scripts run.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool _destroyed;
        internal virtual bool Alive => !_destroyed;

        // Unity's equality: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Works only when original is a GameObject; a Component throws InvalidCastException here,
        /// while Unity clones the component's whole game object and returns the matching copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)((GameObject)(Object)original).Clone();

        // Carried out at the end of the frame, as in Unity.
        public static void Destroy(Object obj)
        {
            if (obj != null) Host.DestroyQueue.Add(obj);
        }

        /// <summary>
        /// Does nothing in this stub, while Unity keeps the target alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every game object gets a RectTransform here, while in Unity only UI objects have one
            // and others have a plain Transform.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Host.Objects.Add(this);
        }

        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            _active = value;
            Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Host.Wake(this);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var component in components)
                if (component is T found && !component._destroyed) return found;
            return null;
        }

        public T[] GetComponents<T>() where T : Component => components.OfType<T>().Where(c => !c._destroyed).ToArray();

        public static GameObject Find(string name) => Host.Objects.Find(o => o.Alive && o.name == name && o.activeInHierarchy);

        internal GameObject Clone()
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(this, null, map);
            copy.name = name + "(Clone)";
            foreach (var pair in map.Where(p => p.Value is Component))
            {
                for (var type = pair.Value.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(pair.Value) is Object target && map.TryGetValue(target, out var mapped))
                            field.SetValue(pair.Value, mapped);
            }
            Host.Wake(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, _active = source._active };
            map[source] = go;
            var t = (RectTransform)go.transform;
            var s = (RectTransform)source.transform;
            t.localPosition = s.localPosition;
            t.localScale = s.localScale;
            t.localEulerAngles = s.localEulerAngles;
            t.sizeDelta = s.sizeDelta;
            t.SetParent(parent);
            map[s] = t;
            foreach (var component in source.components)
            {
                if (component is Transform) continue;
                var copy = component.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in s.children)
                CloneTree(child.gameObject, t, map);
            return go;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        internal override bool Alive => !_destroyed && !gameObject._destroyed;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal Component Copy()
        {
            // A shallow copy of every field, private ones included; Unity's cloning copies
            // serialized fields, and it copies lists and arrays rather than sharing them.
            var copy = (Component)MemberwiseClone();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            Host.Coroutines.Add(coroutine);
            Host.Advance(coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Host.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)method.Invoke(this, value == null ? null : new[] { value }));
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in Host.Coroutines)
                if (coroutine.owner == this) coroutine.stopped = true;
        }
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Vector3 position
        {
            // Adds the parent's position only and ignores parent rotation and scale, which Unity's
            // world position applies.
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            position = world;
            Host.Wake(gameObject);
        }

        public Vector3 InverseTransformPoint(Vector3 point) => point - position;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
