// Stand-in for Unity's native engine loop: live objects, message dispatch, activation, destruction, frames and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneEntry
    {
        internal string name;
        internal Action build;
    }

    internal static partial class World
    {
        internal static Dictionary<int, SceneEntry> scenes;
        internal static List<GameObject> roots;
        internal static List<Component> components;
        internal static List<MonoBehaviour> behaviours;
        internal static List<KeyValuePair<Object, float>> destroys;
        internal static Dictionary<(Type, string), MethodInfo> messages;
        internal static List<Exception> exceptions;
        internal static Scene activeScene;
        internal static int pendingScene, suppress, frameCount, targetFrameRate, lastId;
        internal static bool pendingQuit, hasQuit, inFrame, loading;
        internal static Stopwatch clock;
        internal static double lastReal;
        internal static float time, unscaledTime, deltaTime, unscaledDeltaTime, timeScale;

        static World()
        {
            scenes = new Dictionary<int, SceneEntry>();
            Init();
        }

        /// <summary>A fresh engine state; the registered scenes stay.</summary>
        internal static void Init()
        {
            roots = new List<GameObject>();
            components = new List<Component>();
            behaviours = new List<MonoBehaviour>();
            destroys = new List<KeyValuePair<Object, float>>();
            messages = new Dictionary<(Type, string), MethodInfo>();
            exceptions = new List<Exception>();
            coroutines = new List<Coroutine>();
            invokes = new List<Invocation>();
            activeScene = default;
            pendingScene = -1;
            suppress = frameCount = 0;
            // The default is 60 here, while Unity's Application.targetFrameRate defaults to -1,
            // the platform's default rate.
            targetFrameRate = 60;
            pendingQuit = hasQuit = inFrame = loading = false;
            clock = Stopwatch.StartNew();
            lastReal = 0;
            time = unscaledTime = deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            InitInput();
            InitPhysics();
        }

        internal static int NextId() => ++lastId;

        internal static bool InScene(GameObject go) => !(go is null) && !go.isAsset && !go.m_Destroyed;

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Debug.LogException(e);
            exceptions.Add(e);
            EngineHost.RaiseLogged(e);
        }

        internal static MethodInfo Find(Type t, string name, params Type[] args)
        {
            for (; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        /// <summary>The message method of that name on the script's class or a base class (cached).</summary>
        internal static MethodInfo Msg(MonoBehaviour mb, string name)
        {
            if (!messages.TryGetValue((mb.GetType(), name), out MethodInfo m))
            {
                Type t = mb.GetType();
                m = name == "OnApplicationPause" ? Find(t, name, typeof(bool))
                    : name == "OnCollisionEnter2D" ? Find(t, name, typeof(Collision2D)) ?? Find(t, name) : Find(t, name);
                messages[(t, name)] = m;
            }
            return m;
        }

        /// <summary>Calls a message; exceptions are logged, a returned IEnumerator runs as a coroutine.</summary>
        internal static void Send(Object target, MethodInfo m, params object[] args)
        {
            if (m == null)
            {
                return;
            }
            try
            {
                object r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
                if (r is IEnumerator e && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(e);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        /// <summary>Awake if not yet done, then OnEnable if enabled and still active.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Destroyed)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, Msg(mb, "Awake"));
            }
            if (mb.m_Enabled && !mb.enabledSent && !mb.m_Destroyed && mb.go.activeInHierarchy)
            {
                mb.enabledSent = true;
                Send(mb, Msg(mb, "OnEnable"));
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (mb.enabledSent)
            {
                mb.enabledSent = false;
                Send(mb, Msg(mb, "OnDisable"));
            }
        }

        /// <summary>Sends the messages for a change of activeInHierarchy (was: the value before).</summary>
        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (suppress == 0 && InScene(go) && go.activeInHierarchy != was)
            {
                SetTree(go, !was);
            }
        }

        private static void SetTree(GameObject go, bool on)
        {
            foreach (Component c in go.comps.ToArray())
            {
                if (on && (!go.activeInHierarchy || go.m_Destroyed))
                {
                    return;
                }
                if (on)
                {
                    Wake(c);
                }
                else if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    StopCoroutines(mb, null);
                }
            }
            foreach (Transform child in go.tr.children.ToArray())
            {
                if (child.go.activeSelfFlag && go.activeInHierarchy == on)
                {
                    SetTree(child.go, on);
                }
            }
        }

        /// <summary>Destroys now (OnDisable, OnDestroy when messages); a GameObject takes its children along.</summary>
        internal static void Destroy(Object o, bool messages)
        {
            if (o is null || o.m_Destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                if (messages && InScene(go))
                {
                    if (go.activeInHierarchy)
                    {
                        SetTree(go, false);
                    }
                    SendDestroy(go);
                }
                if (!go.m_Destroyed)
                {
                    go.tr.Detach();
                    Kill(go);
                }
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (o is Component c)
            {
                if (messages && c is MonoBehaviour mb && InScene(c.go))
                {
                    Disable(mb);
                    Send(mb, mb.awoken ? Msg(mb, "OnDestroy") : null);
                }
                c.go?.comps.Remove(c);
                KillComponent(c);
            }
            else
            {
                // A ScriptableObject or other non-scene object is only marked destroyed here, with
                // no OnDisable or OnDestroy, which Unity does send to a ScriptableObject.
                o.m_Destroyed = true;
            }
        }

        private static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.comps.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.m_Destroyed)
                {
                    Send(mb, Msg(mb, "OnDestroy"));
                }
            }
            foreach (Transform child in go.tr.children.ToArray())
            {
                SendDestroy(child.go);
            }
        }

        private static void Kill(GameObject go)
        {
            go.m_Destroyed = true;
            go.comps.ForEach(KillComponent);
            go.tr.children.ForEach(child => Kill(child.go));
        }

        private static void KillComponent(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.enabledSent = false;
                StopCoroutines(mb, null);
                CancelInvokes(mb);
            }
        }

        /// <summary>Destroys every object at once without messages (EngineHost.Reset).</summary>
        internal static void DestroyAll()
        {
            roots.ForEach(Kill);
            components.ForEach(KillComponent);
        }

        /// <summary>Awake/OnEnable, in order, for those components on active scene objects that have not had them.</summary>
        internal static void WakeAll(IEnumerable<Component> list)
        {
            foreach (Component c in list)
            {
                if (c is MonoBehaviour && !c.m_Destroyed && InScene(c.go) && c.go.activeInHierarchy)
                {
                    Wake(c);
                }
            }
        }

        internal static void Frame()
        {
            inFrame = true;
            try
            {
                double now = clock.Elapsed.TotalSeconds;
                unscaledDeltaTime = (float)Math.Max(0.0, Math.Min(now - lastReal, 1.0 / 3.0));
                lastReal = now;
                deltaTime = unscaledDeltaTime * timeScale;
                time += deltaTime;
                unscaledTime += unscaledDeltaTime;
                frameCount++;
                // Physics advances once per frame by the scaled frame time. Unity instead runs
                // zero or more steps of a fixed length per frame, 0.02 s by default.
                StepPhysics(deltaTime);
                UpdateInput();
                Broadcast("Start", true);
                Broadcast("Update", false);
                RunCoroutines();
                RunInvokes();
                Broadcast("LateUpdate", false);
                GUI.BeginFrame();
                // OnGUI is sent once per frame here. Unity calls it several times a frame, for a
                // layout and a repaint pass plus one call per input event.
                Broadcast("OnGUI", false);
                EndOfFrame();
            }
            finally
            {
                inFrame = false;
            }
        }

        /// <summary>One message to a snapshot of the running behaviours (start: Start to those not started yet).</summary>
        private static void Broadcast(string message, bool start)
        {
            behaviours.RemoveAll(b => b.m_Destroyed);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.enabledSent && mb.started != start)
                {
                    mb.started = true;
                    Send(mb, Msg(mb, message));
                }
            }
        }

        private static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (time >= d.Value && destroys.Remove(d))
                {
                    Destroy(d.Key, true);
                }
            }
            LoadPending();
            if (pendingQuit)
            {
                Quit();
            }
            components.RemoveAll(c => c.m_Destroyed);
        }

        /// <summary>Loads the requested scene(s); a request made while a scene loads waits for that load to end.</summary>
        internal static void LoadPending()
        {
            while (pendingScene >= 0 && !loading)
            {
                int index = pendingScene;
                pendingScene = -1;
                loading = true;
                try
                {
                    LoadScene(index);
                }
                finally
                {
                    loading = false;
                }
            }
        }

        private static void LoadScene(int index)
        {
            SceneEntry entry = scenes[index];
            Scene old = activeScene;
            foreach (GameObject root in roots.ToArray())
            {
                if (InScene(root) && !root.keep)
                {
                    Destroy(root, true);
                }
            }
            components.RemoveAll(c => c.m_Destroyed);
            activeScene = new Scene(index);
            int first = components.Count;
            suppress++;
            try
            {
                entry.build();
            }
            finally
            {
                suppress--;
            }
            WakeAll(components.GetRange(first, components.Count - first));
            SceneManager.Raise(old, activeScene);
        }

        /// <summary>OnApplicationQuit (quit) or OnApplicationPause(paused) to every script on an active object.</summary>
        internal static void Broadcast(bool quit, bool paused)
        {
            behaviours.RemoveAll(b => b.m_Destroyed);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.awoken && InScene(mb.go) && mb.go.activeInHierarchy)
                {
                    Send(mb, quit ? Msg(mb, "OnApplicationQuit") : Msg(mb, "OnApplicationPause"), paused);
                }
            }
        }

        internal static void Quit()
        {
            pendingQuit = false;
            if (!hasQuit)
            {
                Broadcast(true, false);
                hasQuit = true;
            }
        }
    }
}
