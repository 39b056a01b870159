/*
 * Event arguments that pair a ChangeEventSource type's previous and current snapshots, stored as
 * passed and exposed read-only.
 */
namespace drataVio.models {
    public class ChangedArgs<T> : System.EventArgs where T : ChangeEventSource<T> {
        private T _old;
        private T _now;
        public ChangedArgs(T old, T now) {
            _old = old;
            _now = now;
        }
        public T Old {
            get {
                return _old;
            }
        }
        public T Now {
            get {
                return _now;
            }
        }
    }
}
