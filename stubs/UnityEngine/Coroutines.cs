// Stand-in for Unity's coroutine scheduler and delayed calls: Coroutine, YieldInstruction, WaitForSeconds(Realtime), Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float time) => waitTime = time;

        public float waitTime { get; set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal object wait;
        internal double resumeAt;
        internal bool done;
        internal int lastStep;

        internal Coroutine()
        {
        }
    }

    internal sealed class Invocation
    {
        internal MonoBehaviour target;
        internal MethodInfo method;
        internal float due;
        internal bool cancelled;
    }

    internal static partial class World
    {
        internal static List<Coroutine> coroutines;
        internal static List<Invocation> invokes;

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null || mb.m_Destroyed || !InScene(mb.go) || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = mb };
            co.stack.Add(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs the coroutine up to its next yield; a yielded IEnumerator runs nested inside it.</summary>
        private static void Step(Coroutine co)
        {
            co.lastStep = frameCount;
            while (!co.done)
            {
                IEnumerator top = co.stack[co.stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    co.done = true;
                    Report(e);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.stack.RemoveAt(co.stack.Count - 1);
                    co.done = co.stack.Count == 0;
                    continue;
                }
                co.wait = top.Current;
                if (co.wait is IEnumerator nested)
                {
                    co.stack.Add(nested);
                    continue;
                }
                co.resumeAt = co.wait is WaitForSeconds w ? time + w.seconds
                    : co.wait is WaitForSecondsRealtime r ? clock.Elapsed.TotalSeconds + r.waitTime : 0;
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _:
                    return time >= co.resumeAt;
                case WaitForSecondsRealtime _:
                    return clock.Elapsed.TotalSeconds >= co.resumeAt;
                case Coroutine other:
                    return other.done;
                // Any other yielded value, such as WaitForEndOfFrame or WaitForFixedUpdate,
                // resumes on the next frame's pass here. Unity resumes these at the end of the
                // current frame or after the next physics step.
                default:
                    return true;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                co.done |= co.owner.m_Destroyed || !co.owner.go.activeInHierarchy;
                if (!co.done && co.lastStep != frameCount && Ready(co))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Stops the coroutines of mb: all, or the one started with that enumerator.</summary>
        internal static void StopCoroutines(MonoBehaviour mb, IEnumerator routine)
        {
            coroutines.FindAll(co => ReferenceEquals(co.owner, mb) && (routine == null || co.stack[0] == routine)).ForEach(co => co.done = true);
        }

        internal static void Invoke(MonoBehaviour mb, string methodName, float delay)
        {
            MethodInfo m = Find(mb.GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + methodName + " couldn't be called.");
            }
            else if (!mb.m_Destroyed && InScene(mb.go))
            {
                invokes.Add(new Invocation { target = mb, method = m, due = time + delay });
            }
        }

        internal static void CancelInvokes(MonoBehaviour mb, string methodName = null) =>
            invokes.FindAll(i => ReferenceEquals(i.target, mb) && (methodName == null || i.method.Name == methodName)).ForEach(i => i.cancelled = true);

        /// <summary>Due Invokes fire, also on an inactive object; a destroyed one cancels them.</summary>
        private static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (!inv.cancelled && !inv.target.m_Destroyed && time >= inv.due)
                {
                    inv.cancelled = true;
                    Send(inv.target, inv.method);
                }
            }
            invokes.RemoveAll(i => i.cancelled || i.target.m_Destroyed);
        }
    }
}
