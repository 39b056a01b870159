/*
 * Requests a different opponent for the given sector and, on success, reports the configured
 * sectorChangeCoins cost as a coin sink in GameAnalytics.
 */
using GameAnalyticsSDK;
using drataVio.models;

namespace drataVio.core.actions
{
	public sealed class ChangeOpponent : AbstractUserAction<DefaultResult>
	{
		public ChangeOpponent(ActionButton button, int sectorID) : base("changeOpponent", button)
		{
			AddField("sectorID", sectorID);
		}

		protected override void OnSuccess(DefaultResult result)
		{
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", Models.con.game.sectorChangeCoins, "changeOpponent",
				"changeOpponent");
		}
	}
}
