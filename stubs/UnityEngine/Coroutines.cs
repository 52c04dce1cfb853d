// Stand-in for the Unity engine's coroutine scheduler and its yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction, IEnumerator
    {
        public bool isDone { get; internal set; }
        object IEnumerator.Current { get { return null; } }
        /// <summary>
        /// Unlike Unity's AsyncOperation, which is only a YieldInstruction, this one is an
        /// IEnumerator. Step therefore pushes a yielded operation as a nested routine, and its
        /// MoveNext, with a null Current, holds the coroutine one frame at a time until isDone is
        /// true.
        /// </summary>
        bool IEnumerator.MoveNext() { return !isDone; }
        void IEnumerator.Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Other }
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal float until;
        internal Coroutine other;
        internal int steppedFrame;

        internal bool Ready(Wait phase)
        {
            if (done) return false;
            if (wait == Wait.EndOfFrame) return phase == Wait.EndOfFrame;
            if (steppedFrame == Time.frameCount) return false;
            switch (wait)
            {
                case Wait.Seconds: return phase == Wait.Frame && Time.time >= until;
                case Wait.Other: return phase == Wait.Frame && other.done;
                default: return wait == phase;
            }
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, method = method };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.owner == (object)owner && match(co)) co.done = true;
            running.RemoveAll(c => c.done);
        }

        static void Step(Coroutine co)
        {
            co.steppedFrame = Time.frameCount;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.owner); co.done = true; break; }
                if (co.done) break;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = Coroutine.Wait.Frame;
                if (y is WaitForSeconds w) { co.wait = Coroutine.Wait.Seconds; co.until = Time.time + w.seconds; }
                else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
                else if (y is WaitForFixedUpdate) co.wait = Coroutine.Wait.Fixed;
                else if (y is Coroutine other) { co.wait = Coroutine.Wait.Other; co.other = other; }
                return;
            }
            running.Remove(co);
            foreach (Coroutine w in running.ToArray())
                if (!w.done && w.wait == Coroutine.Wait.Other && w.other == co) Step(w);
        }

        /// <summary>Resumes the coroutines whose wait ends in this part of the frame.</summary>
        internal static void Resume(Coroutine.Wait phase)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done) continue;
                if (Object.IsNull(co.owner)) { co.done = true; running.Remove(co); }
                else if (co.Ready(phase)) Step(co);
            }
        }
    }
}
