// Stand-in for Unity's UnityEngine (not the engine): GameObject, Component, Behaviour, MonoBehaviour, Transform and
// RectTransform. The lifecycle calls (Awake, OnEnable, OnDisable...) are made by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, queued, dying;   // DontDestroyOnLoad, waiting for the scene's wake, being destroyed
        readonly Transform tr;

        /// <summary>
        /// Any string is accepted here, but Unity's tag setter throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
            : this(Array.Find(components ?? Type.EmptyTypes, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform), name)
        {
            foreach (Type t in components ?? Type.EmptyTypes)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            tr = (Transform)Attach(transformType);
            Engine.Register(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public IReadOnlyList<Component> Components => components;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = tr; t != null; t = t.parentT)
                    if (!t.gameObject.activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was && !value) Engine.Deactivate(this);
            else if (!was && activeInHierarchy) Engine.Activate(this);
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b) Engine.Register(b);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in r.types)
                    if (GetComponent(t) == null) AddComponent(t);
            Component c = Attach(type);
            if (c is MonoBehaviour b) Engine.Added(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T t = GetComponent<T>();
            if (t != null) return t;
            foreach (Transform child in tr.children)
            {
                t = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (t != null) return t;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in tr.children) child.gameObject.Collect(list, includeInactive);
        }

        // Calls the message on every MonoBehaviour of this object, enabled or not; no receiver is no error.
        public void SendMessage(string methodName, object value = null)
        {
            // Unity behaves differently here: with its default SendMessageOptions.RequireReceiver,
            // it logs an error when no component has a method of that name.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Engine.Call(b, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        internal override bool IsReal => !destroyed && go is not null;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go is not null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour b) Engine.EnabledChanged(b);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && go is not null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;   // live: OnEnable called and no OnDisable since
        internal Engine.Msg update, fixedUpdate;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (go is null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartRoutine(this, routine);
        }

        public void StopAllCoroutines() => Engine.StopRoutines(this);

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 lp;
        [SerializeField] Quaternion lr = Quaternion.identity;
        [SerializeField] Vector3 ls = Vector3.one;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root => parentT is null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // The world matrix has a negative determinant (an odd number of negative scales up the chain, this one included).
        bool Mirrored => (ls.x * ls.y * ls.z < 0f) != (parentT != null && parentT.Mirrored);

        // Mirrors a rotation through the x axis: what a rotation looks like under a parent whose world matrix is mirrored.
        static Quaternion Mirror(Quaternion q) => new Quaternion(q.x, -q.y, -q.z, q.w);

        public Vector3 position
        {
            get => parentT is null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        // World rotation as seen: under a mirrored parent the local rotation shows mirrored (x axis flipped).
        public Quaternion rotation
        {
            get => parentT is null ? lr : parentT.rotation * (parentT.Mirrored ? Mirror(lr) : lr);
            set
            {
                if (parentT is null) { lr = value; return; }
                Quaternion q = Quaternion.Inverse(parentT.rotation) * value;
                lr = parentT.Mirrored ? Mirror(q) : q;
            }
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
                return parentT is null ? m : parentT.localToWorldMatrix * m;
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return parentT is null ? v : parentT.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (!worldPositionStays)
            {
                Reparent(p);
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Reparent(p);
            position = pos;
            rotation = rot;
            if (p is not null)
            {
                Vector3 ps = p.lossyScale;
                scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            ls = scale;
        }

        // Moves this transform under p with its local pose kept; waking or sleeping follows the new hierarchy. The same
        // parent again keeps its place among the children, as in Unity.
        internal void Reparent(Transform p)
        {
            if (ReferenceEquals(p, parentT) || p is not null && (p.destroyed || p.IsChildOf(this))) return;
            bool was = go.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            bool now = go.activeInHierarchy;
            if (was && !now) Engine.Deactivate(go);
            else if (!was && now) Engine.Activate(go);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform x = this; x != null; x = x.parentT)
                if (x == parent) return true;
            return false;
        }

        // A direct child by name, or a path of names separated by '/'.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        /// <summary>
        /// The rect here is always centred on the local origin and sized by sizeDelta alone.
        /// Unity's rect takes the pivot and anchors into account, so Unity gives the same result
        /// only with the pivot at the centre and all four anchors at one point.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }
}
