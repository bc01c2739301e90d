// Stand-in for Unity's UnityEngine.Object: names, ids, destroyed-equals-null, Instantiate, Destroy and the Find calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name;
        internal bool m_Destroyed;
        private readonly int m_InstanceID = World.NextId();

        internal virtual Object NameOwner() => this;

        public string name
        {
            get => NameOwner().m_Name;
            set => NameOwner().m_Name = value;
        }

        public int GetInstanceID() => m_InstanceID;

        public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public override int GetHashCode() => m_InstanceID;

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return Same(this, other as Object);
        }

        private static bool Same(Object a, Object b)
        {
            if (a is null || b is null)
            {
                return (a is null || a.m_Destroyed) && (b is null || b.m_Destroyed);
            }
            return a.m_InstanceID == b.m_InstanceID;
        }

        public static bool operator ==(Object a, Object b) => Same(a, b);

        public static bool operator !=(Object a, Object b) => !Same(a, b);

        public static implicit operator bool(Object o) => !(o is null) && !o.m_Destroyed;

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, default, default);

        /// <summary>Acts at the end of the frame in which t seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj)
            {
                World.destroys.Add(new KeyValuePair<Object, float>(obj, World.time + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                // This marks the root of any hierarchy. Unity applies DontDestroyOnLoad only to
                // root GameObjects or to components on them, and warns when given a child.
                go.transform.root.gameObject.keep = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            // Only components are searched, so FindObjectsOfType<GameObject>() gives an empty
            // array here, while Unity also finds GameObjects.
            foreach (Component c in World.components)
            {
                if (c is T t && World.InScene(c.gameObject) && c.gameObject.activeInHierarchy && !c.m_Destroyed)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }
    }
}
