using RSG;
using UnityEngine;
using drataVio.cutscene.unit;

namespace drataVio.cutscene {
	/// <summary>
	/// One step a cutscene unit plays; the actions of a unit are components on its actions object.
	/// </summary>
	public abstract class AAction : MonoBehaviour {
		protected ACutscene _parent;

		/// <summary>
		/// Binds the action to its cutscene and runs it; nothing runs once the cutscene has stopped.
		/// </summary>
		public IPromise Prepare(ACutscene parent, Unit unit) {
			_parent = parent;
			return parent.isRunning ? Run(unit) : Promise.Resolved();
		}

		public abstract IPromise Run(Unit unit);
	}
}
