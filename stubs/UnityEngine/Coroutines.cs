// Stands in for the engine (Unity): coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _root;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _frame;
        internal float _until;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            _owner = owner;
            _root = root;
            _stack.Push(root);
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static void Start(Coroutine c)
        {
            _running.Add(c);
            Step(c);
        }

        internal static void Stop(Coroutine c)
        {
            c._done = true;
            _running.Remove(c);
            c._owner._coroutines.Remove(c);
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Step(Coroutine c)
        {
            while (!c._done)
            {
                var top = c._stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(c);
                    return;
                }
                if (c._done) return;
                if (!more)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0)
                    {
                        Stop(c);
                        foreach (var waiting in _running.ToArray()) if (waiting._wait == c) Step(waiting);
                        return;
                    }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator inner) { c._stack.Push(inner); continue; }
                if (y is Coroutine other && other._done) continue;
                c._wait = y;
                c._frame = Time.frameCount;
                if (y is WaitForSeconds w) c._until = Time.time + w._seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c._wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && c._frame < Time.frameCount && Time.time >= c._until;
                case Coroutine other: return !endOfFrame && other._done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && c._frame < Time.frameCount;
            }
        }

        // After Update (endOfFrame false) and at the end of the frame (true).
        internal static void Tick(bool endOfFrame)
        {
            foreach (var c in _running.ToArray())
                if (!c._done && Ready(c, endOfFrame)) Step(c);
        }
    }
}
