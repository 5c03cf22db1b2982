// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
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

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        /// <summary>
        /// The deadline is fixed when the object is built here; Unity's WaitForSecondsRealtime sets
        /// it at the first keepWaiting check and resets once the time has passed, so one instance
        /// can be yielded again.
        /// </summary>
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait;
        int yieldFrame, yieldPhase, yieldFixedStep;
        float until;

        internal void Advance()
        {
            while (!done)
            {
                if (stack.Count == 0) { done = true; break; }
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; break; }
                if (!moved) { stack.Pop(); continue; }
                var current = top.Current;
                if (current is IEnumerator && !(current is CustomYieldInstruction)) { stack.Push((IEnumerator)current); continue; }
                wait = current;
                yieldFrame = Time.frameCount;
                yieldPhase = Engine.phase;
                yieldFixedStep = Time.fixedStepCount;
                var seconds = current as WaitForSeconds;
                if (seconds != null) until = Time.time + seconds.seconds;
                break;
            }
        }

        internal bool Ready()
        {
            if (owner == null) { done = true; return false; }
            if (wait is WaitForEndOfFrame)
                return Engine.phase == Engine.EndOfFramePhase && !(yieldFrame == Time.frameCount && yieldPhase == Engine.EndOfFramePhase);
            if (wait is WaitForFixedUpdate)
                return Engine.phase == Engine.FixedPhase && Time.fixedStepCount > yieldFixedStep;
            if (Engine.phase != Engine.UpdatePhase) return false;
            if (wait is WaitForSeconds) return Time.time >= until && Time.frameCount > yieldFrame;
            if (wait is Coroutine) return ((Coroutine)wait).done;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            if (wait is CustomYieldInstruction) return !((CustomYieldInstruction)wait).keepWaiting;
            return Time.frameCount > yieldFrame;
        }
    }
}
