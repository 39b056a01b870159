/*
 * Requests buying a town decoration by numeric ID after checking that the ID exists in
 * Models.con.townDecorations. On success it reports the decoration's own currency and price as a
 * GameAnalytics sink, so the currency is not fixed to coin.
 */
using GameAnalyticsSDK;
using drataVio.models;
using System;

namespace drataVio.core.actions
{
	public sealed class BuyTownDecoration : AbstractUserAction<DefaultResult>
	{
		private int _decoID;

		public BuyTownDecoration(ActionButton button, int id) : base("buyTownDecoration", button)
		{
			this._decoID = id;
			if (!Models.con.townDecorations.ContainsKey(this._decoID)) throw new ArgumentException("id = " + this._decoID);
			AddField("id", this._decoID);
		}

		protected override void OnSuccess(DefaultResult result)
		{
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink,
				Models.con.townDecorations[this._decoID].currency, Models.con.townDecorations[this._decoID].price, "buyTownDecoration",
				this._decoID.ToString());
		}
	}
}
