// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour and ScriptableObject, with the lifecycle and copying the scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        public override string ToString() => $"{name} ({GetType().Name})";
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        static bool IsNull(Object o) => o is null || o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copier.Copy(source, parent, map);
            copy.name = source.name + "(Clone)";
            return (T)map[original];
        }

        /// <summary>
        /// Destruction takes effect at once in this stub, unlike Unity, which carries out Destroy
        /// only after the current frame's update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is not null) obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene sceneOf;
        bool active = true;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; internal set; }
        public GameObject gameObject => this;

        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            // Of the given types only RectTransform has any effect here; unlike Unity's
            // constructor, which adds a component for each listed type, no other type is added.
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            sceneOf = Host.target;
            sceneOf?.roots.Add(this);
            Host.Created(this);
        }

        public Scene scene => transform.parent is null ? sceneOf : transform.root.gameObject.sceneOf;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool Live => scene != null && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = Host.Subtree(this).Where(g => g.Live).ToList();
            active = value;
            if (value) Host.Wake(Host.Subtree(this).Where(g => g.Live).Except(before).ToList());
            else Host.Sleep(before);
        }

        public bool CompareTag(string t) => tag == t;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Copier.Fill(c, 0);
            c.gameObject = this;
            components.Add(c);
            if (Host.pending == null && Live) Host.WakeComponent(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            Host.Subtree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>
        /// Any tag string is accepted here, and one that matches nothing gives null, unlike Unity,
        /// which throws for a tag not defined in the project.
        /// </summary>
        public static GameObject FindWithTag(string tag) =>
            SceneManager.loaded.SelectMany(s => s.roots.ToList()).SelectMany(Host.Subtree).FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        internal void DestroyNow()
        {
            if (destroyed) return;
            var all = Host.Subtree(this).ToList();
            Host.Sleep(all.Where(g => g.Live).ToList());
            foreach (var g in all)
            {
                foreach (var c in g.components) Host.Destroyed(c);
                g.destroyed = true;
            }
            if (transform.parent is null) sceneOf?.roots.Remove(this); else transform.parent.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // World position is the parent's position plus localPosition, ignoring the parent's
            // rotation and scale, unlike Unity, which applies both.
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parent is null ? Vector3.one : parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Transform root => parent is null ? this : parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void Rotate(float x, float y, float z) => rotation = rotation * Quaternion.Euler(x, y, z);

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            Scene s = gameObject.scene;
            if (parent is null) s?.roots.Remove(gameObject); else parent.children.Remove(this);
            parent = p;
            if (p is null) { gameObject.sceneOf = s; s?.roots.Add(gameObject); }
            else { p.children.Add(this); gameObject.sceneOf = null; }
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (gameObject != null && gameObject.Live && Host.awake.Contains(this))
                    Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        /// <summary>
        /// Stops the coroutines started from this routine on any behaviour, unlike Unity, where
        /// StopCoroutine stops only those running on this one.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(c => c.root == routine);
        public void StopAllCoroutines() => Host.StopCoroutines(c => c.owner == this);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            Copier.Fill(so, 0);
            so.name = typeof(T).Name;
            return so;
        }
    }
}
