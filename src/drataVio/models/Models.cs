/*
 * Gives access to the model singletons and acts as the hub for change notices. Each listener is
 * registered with a type mask and wrapped in a handler that forwards a fired mask only when it
 * overlaps. The pair of user delegate and wrapper is stored so that removal can find the wrapper.
 * When a handler is attached, every model source reports its pending types through CanFire, and if
 * any are pending the new handler is called at once. MaybeFire passes a mask to all attached
 * handlers.
 */
using System;
using System.Collections.Generic;

namespace drataVio.models {
	public abstract class Models {
		public delegate void ChangeHandlerSimple();
		public delegate void ChangeHandler(Types types);

		private static ChangeHandler _changed;
		private static LinkedList<DelegateMapping> _changeHandlers = new LinkedList<DelegateMapping>();

		[Flags]
		public enum Types {
			none = 0,
			user = 1 << 0,
			town = 1 << 1,
			map = 1 << 2,
			group = 1 << 3,
			wares = 1 << 4,
			con = 1 << 5,
			i18n = 1 << 6,
			all = 1 << 7,
			payment = 1 << 8,
		}

		private struct DelegateMapping {
			public DelegateMapping(Delegate userHandler, ChangeHandler internalHandler) {
				_userHandler = userHandler;
				_internalHandler = internalHandler;
			}

			public ChangeHandler internalHandler {
				get {
					return _internalHandler;
				}
			}

			public bool Handles(Delegate userHandler) {
				return _userHandler == userHandler;
			}

			private readonly Delegate _userHandler;
			private readonly ChangeHandler _internalHandler;
		}

		private static event ChangeHandler Changed {
			add {
				_changed += value;

				// A handler added after models have loaded gets the reported types right away,
				// without waiting for the next change.
				Types types = ChangeEventSource<User>.CanFire();
				types |= ChangeEventSource<Town>.CanFire();
				types |= ChangeEventSource<Map>.CanFire();
				types |= ChangeEventSource<Group>.CanFire();
				types |= ChangeEventSource<Wares>.CanFire();
				types |= ChangeEventSource<Constants>.CanFire();
				types |= ChangeEventSource<Localization>.CanFire();
				types |= ChangeEventSource<All>.CanFire();
				types |= ChangeEventSource<Payment>.CanFire();

				if (types != Types.none) {
					value(types);
				}
			}

			remove {
				_changed -= value;
			}
		}

		public static void AddListener(Types registeredTypes, ChangeHandlerSimple onChangedSimple) {
			DoAddListener(onChangedSimple, (Types types) => {
				if ((types & registeredTypes) != 0) {
					onChangedSimple();
				}
			});
		}

		public static void AddListener(Types registeredTypes, ChangeHandler onChanged) {
			DoAddListener(onChanged, (Types types) => {
				if ((types & registeredTypes) != 0) {
					onChanged(types);
				}
			});
		}

		private static void DoAddListener(Delegate userHandler, ChangeHandler internalHandler) {
			_changeHandlers.AddLast(new DelegateMapping(userHandler, internalHandler));
			Changed += internalHandler;
		}

		public static void RemoveListener(ChangeHandlerSimple onChanged) {
			DoRemoveListener(onChanged);
		}

		public static void RemoveListener(ChangeHandler onChanged) {
			DoRemoveListener(onChanged);
		}

		private static void DoRemoveListener(Delegate onChanged) {
			// Searches from the newest registration backward and removes only one mapping. A
			// delegate registered twice therefore needs two removals, and the newest registration
			// goes first.
			for (LinkedListNode<DelegateMapping> node = _changeHandlers.Last; node != null; node = node.Previous) {
				if (node.Value.Handles(onChanged)) {
					Changed -= node.Value.internalHandler;
					_changeHandlers.Remove(node);
					break;
				}
			}
		}

		public static void MaybeFire(Types types) {
			if (types == Types.none) {
				return;
			}
			// The delegate is copied to a local so that a removal between the null check and the
			// call cannot null it.
			var handler = _changed;
			if (handler != null) {
				handler(types);
			}
		}

		public static User user {
			get {
				return ChangeEventSource<User>.instance;
			}
		}

		public static Town town {
			get {
				return ChangeEventSource<Town>.instance;
			}
		}

		public static Group group {
			get {
				return ChangeEventSource<Group>.instance;
			}
		}

		public static Map map {
			get {
				return ChangeEventSource<Map>.instance;
			}
		}

		public static Wares wares {
			get {
				return ChangeEventSource<Wares>.instance;
			}
		}

		public static All all {
			get {
				return ChangeEventSource<All>.instance;
			}
		}

		public static Constants con {
			get {
				return ChangeEventSource<Constants>.instance;
			}
		}

		public static Localization i18n {
			get {
				return ChangeEventSource<Localization>.instance;
			}
		}

		public static Payment payment {
			get {
				return ChangeEventSource<Payment>.instance;
			}
		}
	}
}
