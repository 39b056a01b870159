/*
 * Requests completing a town next entry by ID and, on success, reports that entry's completion
 * coins as a coin sink tagged with its clazz.
 */
using GameAnalyticsSDK;
using drataVio.models;

namespace drataVio.core.actions
{
	public sealed class FinishNext : AbstractUserAction<DefaultResult>
	{
		private readonly Town.NextEntry _next;

		public FinishNext(ActionButton button, int nextID) : base("finishNext", button)
		{
			// The entry is read from Models.town.next here and kept, so OnSuccess works from this
			// reference instead of indexing by nextID again.
			_next = Models.town.next[nextID];
			AddField("nextID", nextID);
		}

		protected override void OnSuccess(DefaultResult result)
		{
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", _next.GetCompletionCoins(), "finishNext", _next.clazz);
		}
	}
}
