// Stand-in for Unity's Component, Behaviour and MonoBehaviour: attached parts, enabling, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        internal override Object NameOwner() => go is null ? this : go;

        public GameObject gameObject => go;

        public Transform transform => go?.tr;

        public T GetComponent<T>() => go.GetComponent<T>();

        public Component GetComponent(Type type) => go.GetComponent(type);

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && !m_Destroyed && World.InScene(go) && go.activeInHierarchy)
                {
                    if (value)
                    {
                        World.Wake(mb);
                    }
                    else
                    {
                        World.Disable(mb);
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get
            {
                if (this is MonoBehaviour mb)
                {
                    return mb.enabledSent;
                }
                return m_Enabled && !m_Destroyed && World.InScene(go) && go.activeInHierarchy;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enabledSent;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine) => World.StopCoroutines(this, routine);

        public void StopAllCoroutines() => World.StopCoroutines(this, null);

        /// <summary>Calls the named parameterless method (any visibility) after `time` seconds of game time.</summary>
        public void Invoke(string methodName, float time) => World.Invoke(this, methodName, time);

        public void CancelInvoke() => World.CancelInvokes(this);

        public void CancelInvoke(string methodName) => World.CancelInvokes(this, methodName);
    }
}
