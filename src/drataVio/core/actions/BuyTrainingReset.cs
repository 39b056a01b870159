/*
 * Requests a training reset of the given type and, on success, reports a money sink derived from
 * the money-per-hour rate.
 */
using GameAnalyticsSDK;
using System;

namespace drataVio.core.actions
{
	public sealed class BuyTrainingReset : AbstractUserAction<DefaultResult>
	{
		private string _resetType;

		public BuyTrainingReset(ActionButton button, string resetType)
			: base("buyTrainingReset", button)
		{
			this._resetType = resetType;
			AddField("type", this._resetType);
		}

		protected override void OnSuccess(DefaultResult result)
		{
			// "all" counts as 10 and any other value, including null, counts as 4; for example, a
			// rate of 12.5 with "all" gives floor(125.0) = 125.
			int minutes = (this._resetType == "all") ? 10 : 4;
			double perHour = BuyAndStart.GetMoneyPerHour();
			int amount = (int) Math.Floor(perHour * minutes);
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "money", amount, "buyTrainingReset", this._resetType);
		}
	}
}
