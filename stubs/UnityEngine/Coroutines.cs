// Stand-in for the Unity engine: coroutines, yield instructions and the scheduler that runs them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Resumes the coroutine on the first frame at least this much scaled time later.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Always finished: nothing loads in the background here.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
    }

    /// <summary>A running coroutine, as returned by StartCoroutine; yield it to wait for its end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;
        internal double resumeTime = double.NegativeInfinity;
        internal Coroutine waitingFor;
        internal List<Coroutine> waiters;

        internal Coroutine(IEnumerator root)
        {
            stack.Push(root);
        }

        internal void Stop()
        {
            done = true;
        }
    }

    /// <summary>
    /// Runs coroutines once a frame after Update: "yield return null" (or anything unknown) waits a
    /// frame, WaitForSeconds that much scaled time, a nested IEnumerator runs to its end first, a
    /// Coroutine waits for that coroutine's end.
    /// </summary>
    internal static class Scheduler
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>
        /// Nothing here checks whether the owner is active or enabled, so the coroutine is
        /// registered and runs to its first yield at once; Unity's StartCoroutine on an inactive
        /// GameObject instead logs an error and starts nothing.
        /// </summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            owner.routines.RemoveAll(c => c.done);
            owner.routines.Add(coroutine);
            running.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        /// <summary>Stops the coroutines of a behaviour.</summary>
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in owner.routines)
            {
                coroutine.Stop();
            }
        }

        internal static void StopEverything(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in owner.routines)
            {
                coroutine.Stop();
            }
            owner.routines.Clear();
        }

        internal static void Advance()
        {
            foreach (Coroutine coroutine in running.ToArray())
            {
                if (IsReady(coroutine))
                {
                    Resume(coroutine);
                }
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Reset()
        {
            foreach (Coroutine coroutine in running)
            {
                coroutine.Stop();
            }
            running.Clear();
        }

        private static bool IsReady(Coroutine coroutine)
        {
            if (coroutine.done || Time.frameCount < coroutine.resumeFrame)
            {
                return false;
            }
            if (coroutine.waitingFor != null && !coroutine.waitingFor.done)
            {
                return false;
            }
            return Time.timeD + 1e-5 >= coroutine.resumeTime;
        }

        private static void Resume(Coroutine coroutine)
        {
            coroutine.waitingFor = null;
            coroutine.resumeTime = double.NegativeInfinity;
            while (!coroutine.done)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception error)
                {
                    Engine.ReportError(error);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.done)
                {
                    return;
                }
                if (!more)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0)
                    {
                        Finish(coroutine);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested && coroutine.stack.Count < 1000)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                Wait(coroutine, yielded);
                return;
            }
        }

        private static void Wait(Coroutine coroutine, object yielded)
        {
            coroutine.resumeFrame = Time.frameCount + 1;
            switch (yielded)
            {
                case WaitForSeconds wait:
                    // The wait is measured on Time.timeD, which this stub never scales, so there
                    // is no timeScale to slow or pause it; in Unity, WaitForSeconds follows scaled
                    // time and a timeScale of 0 holds it indefinitely.
                    coroutine.resumeTime = Time.timeD + wait.seconds;
                    break;
                case Coroutine other when !other.done && !ReferenceEquals(other, coroutine):
                    coroutine.waitingFor = other;
                    other.waiters ??= new List<Coroutine>();
                    other.waiters.Add(coroutine);
                    break;
            }
        }

        /// <summary>Ends a coroutine; those waiting for it go on at once.</summary>
        private static void Finish(Coroutine coroutine)
        {
            coroutine.done = true;
            if (coroutine.waiters == null)
            {
                return;
            }
            foreach (Coroutine waiter in coroutine.waiters.ToArray())
            {
                if (!waiter.done && ReferenceEquals(waiter.waitingFor, coroutine))
                {
                    Resume(waiter);
                }
            }
            coroutine.waiters = null;
        }
    }
}
