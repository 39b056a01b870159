/*
 * Requests the purchase of a premium item by its type key, rejecting keys missing from
 * Models.con.premiumItems. On success it reports that item's coin price to GameAnalytics as a coin
 * sink.
 */
using GameAnalyticsSDK;
using drataVio.models;
using System;

namespace drataVio.core.actions
{
	public sealed class BuyPremiumItem : AbstractUserAction<DefaultResult>
	{
		private string _boughtItem;

		public BuyPremiumItem(ActionButton button, string type)
			: base("buyPremiumItem", button)
		{
			if (!Models.con.premiumItems.ContainsKey(type)) throw new ArgumentException("type = " + type);
			this._boughtItem = type;
			AddField("type", type);
		}

		protected override void OnSuccess(DefaultResult result)
		{
			var itemPrice = Models.con.premiumItems[this._boughtItem];
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", itemPrice.coin, "buyPremiumItem", this._boughtItem);
		}
	}
}
