// Stand-in for UnityEngine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public sealed partial class WaitForFixedUpdate : YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        int resumeFrame;
        double waitUntil = double.MinValue;
        bool endOfFrame;
        object waitOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Finish() { done = true; stack.Clear(); }

        internal bool Ready(bool eofPhase)
        {
            if (done) return false;
            if (owner.destroyed) { Finish(); return false; }
            if (endOfFrame != eofPhase || Time.frameCount < resumeFrame) return false;
            if (Time.timeD + 1e-5 < waitUntil) return false;
            if (waitOn is Coroutine c && !c.done) return false;
            if (waitOn is WWW w && !w.isDone) return false;
            return true;
        }

        // Runs the routine (and the routines it yields) up to its next wait.
        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitUntil = double.MinValue;
                waitOn = null;
                endOfFrame = false;
                resumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds ws) waitUntil = Time.timeD + ws.seconds;
                else if (y is WaitForEndOfFrame)
                {
                    endOfFrame = true;
                    if (EngineLoop.phase == 1) resumeFrame = Time.frameCount;
                }
                else if (y is Coroutine || y is WWW) waitOn = y;
                return;
            }
        }
    }
}
