// Host-only entry (not Unity's): what the Unity player does for the game — scenes, frames, input, pause/quit, reset.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static bool? networkReachable;

        public static event Action<Exception> ExceptionLogged;

        internal static void RaiseLogged(Exception e) => ExceptionLogged?.Invoke(e);

        /// <summary>build() makes the scene's objects; no message is sent while it runs.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            World.scenes[buildIndex] = new SceneEntry { name = name, build = build };
        }

        /// <summary>Marks root and its children as an asset: no messages, not found, not simulated, not unloaded.</summary>
        public static GameObject Prefab(GameObject root)
        {
            if (root.tr.parentT != null)
            {
                root.tr.AttachTo(null);
            }
            Mark(root);
            return root;
        }

        private static void Mark(GameObject go)
        {
            go.isAsset = true;
            go.tr.children.ForEach(child => Mark(child.go));
        }

        public static void Start(int buildIndex = 0)
        {
            SceneManager.LoadScene(buildIndex);
            World.lastReal = World.clock.Elapsed.TotalSeconds;
        }

        public static void Frame() => World.Frame();

        /// <summary>Frames paced at Application.targetFrameRate (60 when not positive) for that much real time.</summary>
        public static void Run(float seconds)
        {
            Stopwatch sw = Stopwatch.StartNew();
            for (double next = 0; !World.hasQuit && next < seconds;)
            {
                SleepUntil(sw, next);
                World.Frame();
                // A non-positive targetFrameRate paces frames at 60 here. In Unity, -1 means the
                // platform's default rate, which is 30 on mobile and uncapped on desktop when
                // vSync is off.
                double step = 1.0 / (World.targetFrameRate > 0 ? World.targetFrameRate : 60);
                next = Math.Max(next + step, sw.Elapsed.TotalSeconds - step);
            }
            SleepUntil(sw, World.hasQuit ? 0 : seconds);
        }

        private static void SleepUntil(Stopwatch sw, double t)
        {
            double wait = t - sw.Elapsed.TotalSeconds;
            if (wait > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        public static void Touch(Vector2 screenPosition) => World.touchQueue.Add(screenPosition);

        public static bool Click(GameObject target) => Press(target, 0f, false);

        public static bool Hold(GameObject target, float seconds) => Press(target, seconds, true);

        /// <summary>Active in hierarchy, its Button (if any) interactable, no CanvasGroup above that blocks input.</summary>
        private static bool Clickable(GameObject go)
        {
            if (!World.InScene(go) || !go.activeInHierarchy || go.GetComponent<Button>()?.interactable == false)
            {
                return false;
            }
            for (Transform t = go.tr; t != null; t = t.parentT)
            {
                if (t.go.comps.OfType<CanvasGroup>().Any(g => g.enabled && (!g.interactable || !g.blocksRaycasts)))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool Press(GameObject go, float seconds, bool hold)
        {
            if (!Clickable(go))
            {
                return false;
            }
            Vector3 centre = go.tr.position;
            if (go.tr is RectTransform rt)
            {
                Vector3[] corners = new Vector3[4];
                rt.GetWorldCorners(corners);
                centre = (corners[0] + corners[2]) / 2f;
            }
            else if (Camera.main != null)
            {
                centre = Camera.main.WorldToScreenPoint(centre);
            }
            World.mousePos = centre;
            World.hostHeld = World.mouseDown = true;
            PointerEventData data = new PointerEventData(null) { position = centre };
            // Pointer handlers run only on the target's own enabled components, and OnPointerClick
            // is never sent. Unity's input module raycasts, bubbles pointer events up to the
            // nearest parent with a handler, and fires Button.onClick through OnPointerClick.
            Handlers<IPointerDownHandler>(go).ForEach(h => Guard(() => h.OnPointerDown(data)));
            if (hold)
            {
                Run(seconds);
            }
            Handlers<IPointerUpHandler>(go).ForEach(h => Guard(() => h.OnPointerUp(data)));
            Button button = go.GetComponent<Button>();
            if (button != null && button.enabled && Clickable(go))
            {
                Guard(() => button.onClick.Invoke());
            }
            World.hostHeld = false;
            World.mouseUp = true;
            return true;
        }

        private static List<T> Handlers<T>(GameObject go) => go.comps.Where(c => !(c is Behaviour b) || b.enabled).OfType<T>().ToList();

        private static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                World.Report(e);
            }
        }

        public static void Pause() => World.Broadcast(false, true);

        public static void Resume() => World.Broadcast(false, false);

        public static void Quit() => World.Quit();

        public static bool HasQuit => World.hasQuit;

        public static bool NetworkReachable
        {
            get => networkReachable ??= NetworkInterface.GetIsNetworkAvailable();
            set => networkReachable = value;
        }

        public static string PrefsPath
        {
            get => PlayerPrefs.FilePath;
            set => PlayerPrefs.FilePath = value;
        }

        /// <summary>Every live non-asset object, each root followed by its children depth-first.</summary>
        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                List<GameObject> list = new List<GameObject>();
                World.roots.Where(World.InScene).ToList().ForEach(r => AddTree(r, list));
                return list;
            }
        }

        private static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            go.tr.children.ForEach(child => AddTree(child.go, list));
        }

        public static IReadOnlyList<string> GuiLabels => new List<string>(GUI.Labels);

        public static IReadOnlyList<Exception> Exceptions => World.exceptions;

        /// <summary>A fresh process: no object, clean engine state, the statics of the game and the stand-ins re-initialised.</summary>
        public static void Reset()
        {
            Dictionary<int, SceneEntry> scenes = World.scenes;
            bool? net = networkReachable;
            Action<Exception> logged = ExceptionLogged;
            string prefs = PlayerPrefs.FilePath;
            World.DestroyAll();
            List<Type> types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(World).Assembly || a.GetName().Name == "Assembly-CSharp")
                .SelectMany(a => a.GetTypes())
                .Where(t => !t.ContainsGenericParameters && t != typeof(World) && t != typeof(EngineHost)).ToList();
            foreach (FieldInfo f in types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
            {
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
            World.Init();
            foreach (Type t in types.Where(t => t.TypeInitializer != null))
            {
                // Reflection's TypeInitializer.Invoke does not run a static constructor twice; a direct call does.
                DynamicMethod dm = new DynamicMethod("rerun", typeof(void), Type.EmptyTypes, t.Module, true);
                ILGenerator il = dm.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                Guard(() => ((Action)dm.CreateDelegate(typeof(Action)))());
            }
            World.scenes = scenes;
            networkReachable = net;
            ExceptionLogged = logged;
            PlayerPrefs.FilePath = prefs;
        }
    }
}
