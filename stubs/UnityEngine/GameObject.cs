// Stand-in for Unity's GameObject: a named, activatable holder of components in the transform hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        internal bool keep;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            Init(name, false);
        }

        public GameObject(string name, params Type[] components)
        {
            Init(name, Array.IndexOf(components, typeof(RectTransform)) >= 0);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, bool rect)
        {
            Init(name, rect);
        }

        private void Init(string name, bool rect)
        {
            m_Name = name;
            tr = rect ? new RectTransform() : new Transform();
            Attach(tr);
            World.roots.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            World.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                World.behaviours.Add(mb);
            }
        }

        public GameObject gameObject => this;

        public Transform transform => tr;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy => activeSelfFlag && (tr.parentT == null || tr.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            World.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform))
                {
                    ReplaceTransform();
                }
                return tr;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            // Only the first type named by each RequireComponent is added here. Unity also adds
            // the second and third types that the attribute can name.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (World.suppress == 0 && World.InScene(this) && activeInHierarchy)
            {
                World.Wake(c);
            }
            return c;
        }

        private void ReplaceTransform()
        {
            Transform old = tr;
            RectTransform rt = new RectTransform();
            rt.go = this;
            rt.localPos = old.localPos;
            rt.localRot = old.localRot;
            rt.localScl = old.localScl;
            rt.parentT = old.parentT;
            rt.children.AddRange(old.children);
            foreach (Transform child in rt.children)
            {
                child.parentT = rt;
            }
            if (old.parentT != null)
            {
                old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            }
            comps[comps.IndexOf(old)] = rt;
            World.components.Add(rt);
            old.m_Destroyed = true;
            tr = rt;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);

        public T GetComponentInChildren<T>() => Collect<T>(this).FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive) => Collect<T>(this, includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => Collect<T>(this).ToArray();

        /// <summary>Depth-first over active objects (inactive ones too if asked), self first.</summary>
        private static IEnumerable<T> Collect<T>(GameObject go, bool includeInactive = false)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return Enumerable.Empty<T>();
            }
            return go.comps.OfType<T>().Concat(go.tr.children.SelectMany(child => Collect<T>(child.go, includeInactive)));
        }
    }
}
