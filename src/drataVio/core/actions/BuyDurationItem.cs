/*
 * Requests the purchase of a duration item by its type key, rejecting keys missing from
 * Models.con.durationItems. On success it reports that item's coin price to GameAnalytics as a
 * coin sink.
 */
using GameAnalyticsSDK;
using drataVio.models;
using System;

namespace drataVio.core.actions
{
	public sealed class BuyDurationItem : AbstractUserAction<DefaultResult>
	{
		private string _boughtItem;

		public BuyDurationItem(ActionButton button, string type)
			: base("buyDurationItem", button)
		{
			if (!Models.con.durationItems.ContainsKey(type)) throw new ArgumentException("type = " + type);
			this._boughtItem = type;
			AddField("type", type);
		}

		protected override void OnSuccess(DefaultResult result)
		{
			var itemPrice = Models.con.durationItems[this._boughtItem];
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", itemPrice.coin, "buyDurationItem", this._boughtItem);
		}
	}
}
