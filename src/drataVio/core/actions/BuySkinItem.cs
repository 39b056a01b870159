/*
 * Requests the purchase of a skin item by its type key, rejecting keys missing from
 * Models.con.skinItems. On success it reports that item's coin price to GameAnalytics as a coin
 * sink.
 */
using GameAnalyticsSDK;
using drataVio.models;
using System;

namespace drataVio.core.actions
{
	public sealed class BuySkinItem : AbstractUserAction<DefaultResult>
	{
		private string _boughtItem;

		public BuySkinItem(ActionButton button, string type)
			: base("buySkinItem", button)
		{
			if (!Models.con.skinItems.ContainsKey(type)) throw new ArgumentException("type = " + type);
			this._boughtItem = type;
			AddField("type", type);
		}

		protected override void OnSuccess(DefaultResult result)
		{
            var itemPrice = Models.con.skinItems[this._boughtItem];
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", itemPrice.coin, "buySkinItem", this._boughtItem);
		}
	}
}
