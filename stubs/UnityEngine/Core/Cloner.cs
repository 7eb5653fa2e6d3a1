// A stand-in for the Unity engine: Object.Instantiate, cloning an object with its children and its components'
// serialized fields; references inside the clone point into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Action<Transform> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)CloneValue(original, new Dictionary<object, object>(), 0, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            Transform t = clone.transform;
            if (parent != null)
            {
                if (worldSpace) { t.parentValue = parent; parent.children.Add(t); t.position = source.transform.position; t.rotation = source.transform.rotation; }
                else { t.parentValue = parent; parent.children.Add(t); }
            }
            place?.Invoke(t);
            EngineLoop.BringIntoScene(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true, source.transform.GetType());
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            go.transform.CopyValues(source.transform);
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentValue = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] f)) return f;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsNotSerialized || fi.IsInitOnly || fi.IsDefined(typeof(CompilerGeneratedAttribute))) continue;
                    if (t.Assembly == engine || fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)) list.Add(fi);
                }
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(GameObject)) continue;
                object v = f.GetValue(from);
                if (!Serializable(f.FieldType, v)) continue;
                f.SetValue(to, CloneValue(v, map, 0, false));
            }
        }

        static bool Serializable(Type type, object v)
        {
            // Here a null field stays null in the clone, whereas Unity's serializer replaces a
            // null field of a serializable class, array or List with a new empty instance.
            if (v == null) return !typeof(Delegate).IsAssignableFrom(type);
            Type t = v.GetType();
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || v is Object) return true;
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return true;
            return t.IsSerializable || t.Assembly == engine;
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth, bool copyObject)
        {
            if (v == null) return null;
            if (v is Object o && !copyObject) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            // A struct is returned as it is, so an Object reference inside it still points into
            // the original, whereas Unity remaps such references into the clone.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (depth > 10) return null;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1, false), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(CloneValue(e, map, depth + 1, false));
                return list;
            }
            // The copy keeps the value's runtime type here, whereas Unity's serializer rebuilds a
            // field of a plain serializable class as its declared type and drops a subclass's
            // extra fields.
            object c;
            try { c = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { c = RuntimeHelpers.GetUninitializedObject(t); }
            CopyFields(v, c, map);
            return c;
        }
    }
}
