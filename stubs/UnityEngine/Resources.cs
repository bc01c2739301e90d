// Stand-in for Unity's Resources lookup and ScriptableObject (plain data objects made by CreateInstance).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Every live scene component of that type, active or not.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (Component c in World.components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed && World.InScene(c.gameObject))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>Makes the object and sends it Awake then OnEnable, as Unity does.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.m_Name = "";
            World.Send(so, World.Find(type, "Awake", Type.EmptyTypes));
            World.Send(so, World.Find(type, "OnEnable", Type.EmptyTypes));
            return so;
        }
    }
}
