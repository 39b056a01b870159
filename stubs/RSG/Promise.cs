// Stands in for the RSG promise library (RSG.Promise, RSG.Promise<T> and their interfaces).
// Callbacks run synchronously, in the order they were added, when a promise settles, or at once
// when it has settled already. A rejection that reaches Done raises Promise.UnhandledException.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public enum PromiseState { Pending, Rejected, Resolved }

    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception) { Exception = exception; }

        public Exception Exception { get; private set; }
    }

    public class PromiseCancelledException : Exception
    {
        public PromiseCancelledException(string message = "The promise was cancelled.") : base(message) { }
    }

    /// <summary>
    /// IPromise carries only these members here; RSG's interface also has overloads such as Then
    /// and Done with a rejection handler.
    /// </summary>
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise Catch(Action<Exception> onRejected);
        void Done();
        void Done(Action onResolved);
    }

    public interface IPendingPromise
    {
        void Resolve();
        void Reject(Exception ex);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        void Done(Action<T> onResolved);
        void Done(Action<T> onResolved, Action<Exception> onRejected);
    }

    public interface IPendingPromise<T>
    {
        void Resolve(T value);
        void Reject(Exception ex);
    }

    // State and waiting callbacks shared by Promise and Promise<T>.
    internal sealed class Settlement<T>
    {
        private List<KeyValuePair<Action<T>, Action<Exception>>> _waiting = new List<KeyValuePair<Action<T>, Action<Exception>>>();
        private T _value;
        private Exception _error;

        public PromiseState State { get; private set; }

        public void Settle(PromiseState state, T value, Exception error)
        {
            // Settling twice throws InvalidOperationException here, where RSG throws its own
            // PromiseStateException.
            if (State != PromiseState.Pending)
                throw new InvalidOperationException("The promise is already " + State + ".");
            State = state;
            _value = value;
            _error = error;
            var waiting = _waiting;
            _waiting = null;
            foreach (var w in waiting) Fire(w.Key, w.Value);
        }

        public void Listen(Action<T> onResolved, Action<Exception> onRejected)
        {
            if (State == PromiseState.Pending) _waiting.Add(new KeyValuePair<Action<T>, Action<Exception>>(onResolved, onRejected));
            else Fire(onResolved, onRejected);
        }

        private void Fire(Action<T> onResolved, Action<Exception> onRejected)
        {
            if (State == PromiseState.Resolved) onResolved(_value);
            else onRejected(_error);
        }
    }

    /// <summary>
    /// Unlike RSG's Promise there is no constructor taking a resolver callback, so a promise starts
    /// pending and is settled only through Resolve or Reject.
    /// </summary>
    public class Promise : IPromise, IPendingPromise
    {
        public static event EventHandler<ExceptionEventArgs> UnhandledException;

        private readonly Settlement<bool> _settlement = new Settlement<bool>();

        public PromiseState CurState { get { return _settlement.State; } }

        public void Resolve() { _settlement.Settle(PromiseState.Resolved, true, null); }

        public void Reject(Exception ex) { _settlement.Settle(PromiseState.Rejected, false, ex); }

        internal void Listen(Action onResolved, Action<Exception> onRejected)
        {
            _settlement.Listen(_ => onResolved(), onRejected);
        }

        public IPromise Then(Action onResolved)
        {
            var result = new Promise();
            Listen(() => result.ResolveAfter(onResolved), result.Reject);
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var result = new Promise();
            Listen(() =>
            {
                // The promise the callback returns is cast to this stub's Promise, so any other
                // IPromise implementation fails here, whereas RSG chains onto any IPromise.
                IPromise next;
                try { next = onResolved(); }
                catch (Exception e) { result.Reject(e); return; }
                ((Promise) next).Listen(result.Resolve, result.Reject);
            }, result.Reject);
            return result;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            Listen(result.Resolve, e => result.ResolveAfter(() => onRejected(e)));
            return result;
        }

        public void Done() { Done(() => { }); }

        public void Done(Action onResolved)
        {
            Listen(() => RunOrReport(this, onResolved), e => ReportUnhandled(this, e));
        }

        private void ResolveAfter(Action action)
        {
            try { action(); }
            catch (Exception e) { Reject(e); return; }
            Resolve();
        }

        internal static void RunOrReport(object sender, Action action)
        {
            try { action(); }
            catch (Exception e) { ReportUnhandled(sender, e); }
        }

        internal static void ReportUnhandled(object sender, Exception e)
        {
            if (UnhandledException != null) UnhandledException(sender, new ExceptionEventArgs(e));
        }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            var promise = new Promise();
            promise.Reject(ex);
            return promise;
        }

        public static IPromise All(params IPromise[] promises) { return All((IEnumerable<IPromise>) promises); }

        // Resolves when every promise has resolved; rejects with the first rejection.
        public static IPromise All(IEnumerable<IPromise> promises)
        {
            // The same cast holds here: each input must be this stub's Promise, while RSG's All
            // accepts any IPromise.
            var list = promises.Cast<Promise>().ToList();
            var result = new Promise();
            var remaining = list.Count;
            if (remaining == 0) result.Resolve();
            foreach (var p in list)
            {
                p.Listen(() => { if (--remaining == 0 && result.CurState == PromiseState.Pending) result.Resolve(); },
                    e => { if (result.CurState == PromiseState.Pending) result.Reject(e); });
            }
            return result;
        }

        // Settles as the first of the promises settles.
        public static IPromise Race(params IPromise[] promises)
        {
            if (promises.Length == 0) throw new InvalidOperationException("Race needs at least one promise.");
            var result = new Promise();
            foreach (Promise p in promises)
            {
                p.Listen(() => { if (result.CurState == PromiseState.Pending) result.Resolve(); },
                    e => { if (result.CurState == PromiseState.Pending) result.Reject(e); });
            }
            return result;
        }

        // Calls each function after the promise of the one before it has resolved.
        public static IPromise Sequence(IEnumerable<Func<IPromise>> fns)
        {
            return fns.Aggregate(Resolved(), (prev, fn) => prev.Then(fn));
        }
    }

    public class Promise<T> : IPromise<T>, IPendingPromise<T>
    {
        private readonly Settlement<T> _settlement = new Settlement<T>();

        public PromiseState CurState { get { return _settlement.State; } }

        public void Resolve(T value) { _settlement.Settle(PromiseState.Resolved, value, null); }

        public void Reject(Exception ex) { _settlement.Settle(PromiseState.Rejected, default(T), ex); }

        public IPromise Then(Action<T> onResolved)
        {
            var result = new Promise();
            _settlement.Listen(v =>
            {
                try { onResolved(v); }
                catch (Exception e) { result.Reject(e); return; }
                result.Resolve();
            }, result.Reject);
            return result;
        }

        public void Done(Action<T> onResolved)
        {
            _settlement.Listen(v => Promise.RunOrReport(this, () => onResolved(v)), e => Promise.ReportUnhandled(this, e));
        }

        public void Done(Action<T> onResolved, Action<Exception> onRejected)
        {
            _settlement.Listen(v => Promise.RunOrReport(this, () => onResolved(v)), e => Promise.RunOrReport(this, () => onRejected(e)));
        }
    }
}
