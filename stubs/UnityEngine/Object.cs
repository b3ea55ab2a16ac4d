// Stand-in for Unity's UnityEngine (not the engine): Object with Unity's fake null, Instantiate (a copy of the
// serialized fields, as Unity's serializer does), Destroy, DontDestroyOnLoad; ScriptableObject; the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string m_Name = "";
        internal bool destroyed;

        // A destroyed object, or a component never put on a GameObject, stands for null as in Unity.
        internal virtual bool IsReal => !destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || !a.IsReal, bn = b is null || !b.IsReal;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;
        public override int GetHashCode() => id;
        public override string ToString() => this == null ? "null" : name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true);

        public static void Destroy(Object obj, float t = 0f) => Engine.DestroyLater(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For an object that is not at the root, this stub keeps its whole root hierarchy.
            // Unity instead logs a warning that DontDestroyOnLoad only works for root GameObjects,
            // and keeps nothing.
            if (go != null) go.transform.root.gameObject.keep = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// Only the constructor runs here, whereas Unity's CreateInstance also calls the new
        /// object's Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        /// <summary>
        /// Only the one-type and two-type forms exist in this stub; Unity's RequireComponent also
        /// has a three-type constructor.
        /// </summary>
        public RequireComponent(Type type) { types = new[] { type }; }
        public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        /// <summary>
        /// The item name is dropped in this stub, whereas Unity's ContextMenu keeps it in its
        /// menuItem field.
        /// </summary>
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    // Instantiate: copies a GameObject hierarchy with its components, carrying over only what Unity serializes
    // (public or [SerializeField] fields of serializable kinds); references into the copied hierarchy are redirected
    // to the copies, the rest (assets, other scene objects) are kept.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool hasParent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);
            root.name = src.name + "(Clone)";
            if (hasParent) root.transform.Reparent(parent);
            else
            {
                root.transform.localPosition = src.transform.position;
                root.transform.localRotation = src.transform.rotation;
            }
            if (root.activeInHierarchy) Engine.Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.transform.GetType(), src.name) { tag = src.tag };
            go.activeSelf = src.activeSelf;
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component d = c is Transform ? go.transform : go.Attach(c.GetType());
                map[c] = d;
                pairs.Add((c, d));
            }
            if (parent != null) go.transform.Reparent(parent.transform);
            foreach (Transform child in src.transform.children.ToArray()) CloneTree(child.gameObject, go, map, pairs);
            return go;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
            return Element(t);
        }

        static bool Element(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsValueType && t.Namespace == "UnityEngine")
            || (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(to.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
        }

        static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy here. Unity's serializer instead gives the copy
            // an empty instance, array or list for a null field of a serializable class, array or
            // list.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
            if (depth > 10) return null;   // Unity's serialization depth limit
            if (t.IsArray)
            {
                var src = (Array)v;
                Type e = t.GetElementType();
                Array dst = Array.CreateInstance(e, src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(Copy(src.GetValue(i), e, map, depth + 1), i);
                return dst;
            }
            if (v is IList list)
            {
                Type e = t.GetGenericArguments()[0];
                var dst = (IList)Activator.CreateInstance(t);
                foreach (object x in list) dst.Add(Copy(x, e, map, depth + 1));
                return dst;
            }
            object copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
