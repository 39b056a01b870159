/*
 * Gives each subclass T its own static current instance and Changed event, because statics belong
 * to each closed generic type. MaybeUpdate offers new snapshots, keeps the newer ones and flags
 * them. FireIfUpdated then notifies subscribers once per accepted snapshot, while MaybeFire
 * notifies them every time. Version -1 marks an unloaded snapshot that is never stored and never
 * fires.
 */
namespace drataVio.models {
    public abstract class ChangeEventSource<T> where T : ChangeEventSource<T> {
        private bool updated;
        public abstract Models.Types type {
            get;
        }
        public int version = -1;
        public static T instance {
            get;
            protected set;
        }
        private static event ChangeHandlerSimple _changed;
        public static event ChangeHandlerSimple Changed {
            // A new subscriber is called at once when a loaded instance already exists.
            add {
                _changed += value;
                if (instance != null && instance.version != -1) {
                    value();
                }
            }
            remove {
                _changed -= value;
            }
        }
        public static Models.Types CanFire() {
            if (instance == null || instance.version == -1) {
                return Models.Types.none;
            }
            return instance.type;
        }
        public static void MaybeUpdate(T now) {
            if (now == null || now.version == -1) {
                return;
            }
            UnityEngine.Debug.Assert(!now.updated);
            if (instance == null) {
                instance = now;
                instance.updated = true;
                return;
            }
            // Older versions are rejected except version 0, which always replaces. With a stored
            // version of 5, version 3 is dropped and versions 0 and 5 are accepted.
            if (now.version < instance.version && now.version != 0) {
                return;
            }
            instance = now;
            instance.updated = true;
        }
        public static Models.Types FireIfUpdated() {
            if (instance == null || instance.version == -1) {
                return Models.Types.none;
            }
            if (!instance.updated) {
                return Models.Types.none;
            }
            instance.updated = false;
            // Copying the handler to a local stops a concurrent unsubscribe from nulling it
            // between the check and the call.
            ChangeHandlerSimple handler = _changed;
            if (handler != null) {
                handler();
            }
            return instance.type;
        }
        public static Models.Types MaybeFire() {
            if (instance == null || instance.version == -1) {
                return Models.Types.none;
            }
            ChangeHandlerSimple handler = _changed;
            if (handler != null) {
                handler();
            }
            return instance.type;
        }
        public delegate void ChangeHandlerSimple();
    }
}
