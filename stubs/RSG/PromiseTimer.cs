// Stands in for RSG.PromiseTimer: promises that resolve on the frames a host drives through Update.
using System;
using System.Collections.Generic;

namespace RSG
{
    public struct TimeData
    {
        // Seconds since the wait began, as summed from the Update calls.
        public float elapsedTime;
    }

    public interface IPromiseTimer
    {
        IPromise WaitFor(float seconds);
        IPromise WaitUntil(Func<TimeData, bool> predicate);
        IPromise WaitWhile(Func<TimeData, bool> predicate);
        bool Cancel(IPromise promise);
        void Update(float deltaTime);
    }

    public class PromiseTimer : IPromiseTimer
    {
        private sealed class Wait
        {
            public float startTime;
            public Func<TimeData, bool> predicate;
            public Promise promise;
        }

        private readonly List<Wait> _waits = new List<Wait>();
        private float _curTime;

        public IPromise WaitFor(float seconds)
        {
            return WaitUntil(t => t.elapsedTime >= seconds);
        }

        public IPromise WaitWhile(Func<TimeData, bool> predicate)
        {
            return WaitUntil(t => !predicate(t));
        }

        // The predicate is first asked on the next Update.
        public IPromise WaitUntil(Func<TimeData, bool> predicate)
        {
            var wait = new Wait { startTime = _curTime, predicate = predicate, promise = new Promise() };
            _waits.Add(wait);
            return wait.promise;
        }

        // Rejects a wait of this timer with PromiseCancelledException; false if the promise is not one.
        public bool Cancel(IPromise promise)
        {
            var wait = _waits.Find(w => w.promise == promise);
            if (wait == null) return false;
            _waits.Remove(wait);
            wait.promise.Reject(new PromiseCancelledException());
            return true;
        }

        public void Update(float deltaTime)
        {
            _curTime += deltaTime;
            foreach (var wait in _waits.ToArray())
            {
                if (!_waits.Contains(wait)) continue;
                bool done;
                try { done = wait.predicate(new TimeData { elapsedTime = _curTime - wait.startTime }); }
                catch (Exception e)
                {
                    _waits.Remove(wait);
                    wait.promise.Reject(e);
                    continue;
                }
                if (!done) continue;
                _waits.Remove(wait);
                wait.promise.Resolve();
            }
        }
    }
}
