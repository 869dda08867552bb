// A stand-in for the Unity engine (objects, instantiation, serialized fields), not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] private string _name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) { _name = value; }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
        public static implicit operator bool(Object exists) => Alive(exists);
        public static bool operator ==(Object x, Object y)
        {
            bool ax = Alive(x), ay = Alive(y);
            if (!ax || !ay) return ax == ay;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static Object Instantiate(Object original) => Clone(original, null, false, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Clone(original, null, false, t => { t.position = position; t.rotation = rotation; });
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Clone(original, parent, instantiateInWorldSpace, null);

        private static Object Clone(Object original, Transform parent, bool worldSpace, Action<Transform> place)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serializer.CopyFields(so, copy, new Dictionary<object, object>(), false);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var root = CloneHierarchy(sourceGo, map);
            foreach (var pair in map)
                if (pair.Key is Component src)
                    Serializer.CopyFields(src, pair.Value, map, true);
            root.name = sourceGo.name + "(Clone)";
            root._isPrefab = false;
            var t = root.transform;
            if (parent != null)
            {
                t.SetParent(parent, false);
                if (worldSpace)
                {
                    t.position = sourceGo.transform.position;
                    t.rotation = sourceGo.transform.rotation;
                }
            }
            place?.Invoke(t);
            if (root.InScene) Engine.Activate(root);
            return original is GameObject ? root : (Object)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true);
            map[source] = go;
            go.layer = source.layer;
            go.tag = source.tag;
            go._activeSelf = source._activeSelf;
            if (source.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            map[source.transform] = go.transform;
            foreach (var c in source._components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                go._components.Add(copy);
                map[c] = copy;
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var child in source.transform._children.ToList())
            {
                var childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
        public static void Destroy(Object obj, float t) { Engine.DestroyLater(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go._components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // Unity's CreateInstance also calls Awake and OnEnable on the new instance; this stub
            // calls neither.
            Serializer.Fill(so, 0);
            return so;
        }
    }

    /// <summary>What the engine's serializer does to a script's fields, kept plain.</summary>
    internal static class Serializer
    {
        /// <summary>
        /// Unity's serializer stops at a depth of 10, not 7.
        /// </summary>
        private const int MaxDepth = 7;

        internal static bool IsSerialized(FieldInfo f, bool engineType)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            return engineType || f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f, t.Assembly == typeof(Object).Assembly)) yield return f;
        }

        private static bool IsSerializableClass(Type t) =>
            t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
            && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        /// <summary>Fills null serialized fields: serializable classes, lists, arrays and strings.</summary>
        internal static void Fill(object target, int depth)
        {
            if (depth >= MaxDepth || target.GetType().Assembly == typeof(Object).Assembly) return;
            foreach (var f in Fields(target.GetType()))
            {
                var t = f.FieldType;
                var value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t)) value = Activator.CreateInstance(t, true);
                    else continue;
                    f.SetValue(target, value);
                }
                if (IsSerializableClass(t)) Fill(value, depth + 1);
            }
        }

        /// <summary>Copies serialized fields, pointing references into the copied hierarchy at the copies.</summary>
        internal static void CopyFields(object source, object target, Dictionary<object, object> map, bool remap)
        {
            foreach (var f in Fields(source.GetType()))
            {
                var ok = Copy(f.GetValue(source), map, 0, out var value);
                if (ok) f.SetValue(target, value);
            }
        }

        private static bool Copy(object value, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            // Any struct is copied whole; Unity's serializer carries a custom struct only when it
            // is marked Serializable.
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o)
            {
                result = map.TryGetValue(o, out var mapped) ? mapped : o;
                return true;
            }
            if (depth >= MaxDepth) return false;
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (Copy(array.GetValue(i), map, depth + 1, out var v)) copy.SetValue(v, i);
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    if (Copy(item, map, depth + 1, out var v)) list.Add(v);
                result = list;
                return true;
            }
            if (IsSerializableClass(type))
            {
                var copy = Activator.CreateInstance(type, true);
                foreach (var f in Fields(type))
                    if (Copy(f.GetValue(value), map, depth + 1, out var v)) f.SetValue(copy, v);
                result = copy;
                return true;
            }
            return false;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type[] Types;
        public RequireComponent(Type t) { Types = new[] { t }; }
        public RequireComponent(Type t0, Type t1) { Types = new[] { t0, t1 }; }
        public RequireComponent(Type t0, Type t1, Type t2) { Types = new[] { t0, t1, t2 }; }
    }
    /// <summary>
    /// Unity's CreateAssetMenu has fileName, menuName and order properties; this one has none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenu : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
    /// <summary>
    /// These constructors drop their arguments; Unity's attributes keep them in public readonly
    /// fields such as header, min and max, height and tooltip.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
