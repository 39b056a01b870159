/*
 * Requests a new duel opponent, receiving a GetDuelOpponent.Result, and on success reports the
 * configured duelChangeCoins amount as a coin sink under fixed item names.
 */
using GameAnalyticsSDK;
using drataVio.models;

namespace drataVio.core.actions
{
	public class ChangeDuelOpponent : AbstractUserAction<GetDuelOpponent.Result>
	{
		public ChangeDuelOpponent(ActionButton button) : base("changeDuelOpponent", button) { }

		protected override void OnSuccess(GetDuelOpponent.Result result)
		{
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", Models.con.game.duelChangeCoins, "changeDuelOpponent",
				"changeDuelOpponent");
		}
	}
}
