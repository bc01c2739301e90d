// Stand-in for Unity's Instantiate: copies an object hierarchy with its serialized fields, references remapped into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = (ScriptableObject)Create(so.GetType());
                CopyFields(so, copy, map, 0);
                copy.m_Name = so.m_Name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            List<(Component from, Component to)> made = new List<(Component, Component)>();
            World.suppress++;
            try
            {
                GameObject root = CloneTree(source, map, made);
                made.ForEach(p => CopyFields(p.from, p.to, map, 0));
                root.m_Name = source.m_Name + "(Clone)";
                if (parent)
                {
                    root.tr.SetParent(parent, false);
                }
                if (placed)
                {
                    root.tr.position = position;
                    root.tr.rotation = rotation;
                }
            }
            finally
            {
                World.suppress--;
            }
            if (World.suppress == 0)
            {
                World.WakeAll(made.Select(p => p.to));
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> made)
        {
            GameObject go = new GameObject(src.m_Name, src.tr is RectTransform);
            go.activeSelfFlag = src.activeSelfFlag;
            go.tr.localPos = src.tr.localPos;
            go.tr.localRot = src.tr.localRot;
            go.tr.localScl = src.tr.localScl;
            map[src] = go;
            foreach (Component c in src.comps)
            {
                Component copy = c is Transform ? go.tr : (Component)Activator.CreateInstance(c.GetType(), true);
                if (copy != go.tr)
                {
                    go.Attach(copy);
                }
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).m_Enabled = b.m_Enabled;
                }
                map[c] = copy;
                made.Add((c, copy));
            }
            foreach (Transform child in src.tr.children)
            {
                CloneTree(child.go, map, made).tr.AttachTo(go.tr);
            }
            return go;
        }

        /// <summary>Public or [SerializeField] instance fields of the type and its bases, as Unity serializes them.</summary>
        private static FieldInfo[] Fields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null; t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly
                            && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                }
                fieldCache[type] = fields = list.ToArray();
            }
            return fields;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (TryCopy(f.GetValue(from), f.FieldType, map, depth, out object value))
                {
                    f.SetValue(to, value);
                }
            }
        }

        private static object Create(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>A [Serializable] plain class of the game or the stand-ins (not a .NET type).</summary>
        private static bool Plain(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }

        /// <summary>The copy of one serialized value; false when Unity would not serialize that type.</summary>
        private static bool TryCopy(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (typeof(Object).IsAssignableFrom(type))
            {
                result = v is Object o && map.TryGetValue(o, out Object mapped) ? mapped : v;
                return true;
            }
            if (type.IsValueType || type == typeof(string))
            {
                return true;
            }
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                // A UnityEvent field is copied as a new event with no listeners. Unity's
                // Instantiate keeps the persistent calls set up in the Inspector and drops only
                // listeners added at runtime.
                Type t = v?.GetType() ?? type;
                result = t.IsAbstract ? null : Create(t);
                return true;
            }
            bool array = type.IsArray && type.GetArrayRank() == 1;
            if (depth > 10 || !(array || IsList(type) || Plain(type)))
            {
                return false;
            }
            // A null list, array or plain serializable class field stays null in the copy. Unity's
            // serializer does not keep null for these and gives an empty list or array or a new
            // instance instead.
            if (v == null)
            {
                return true;
            }
            if (array || IsList(type))
            {
                Type et = array ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = ((IEnumerable)v).Cast<object>().Select(i => TryCopy(i, et, map, depth + 1, out object e) ? e : null).ToList();
                IList copy = array ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (array)
                    {
                        copy[i] = items[i];
                    }
                    else
                    {
                        copy.Add(items[i]);
                    }
                }
                result = copy;
                return true;
            }
            result = Create(type);
            CopyFields(v, result, map, depth + 1);
            return true;
        }
    }
}
