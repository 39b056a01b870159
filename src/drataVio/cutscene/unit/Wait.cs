/*
 * Cutscene action that resolves after seconds have passed, or as soon as the parent cutscene stops
 * running.
 */
using RSG;

namespace drataVio.cutscene.unit {
	public class Wait : AAction {
		public float seconds;

		public override IPromise Run(Unit unit) {
			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime > seconds);
		}
	}
}
