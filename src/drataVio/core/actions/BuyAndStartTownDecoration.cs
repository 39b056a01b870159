/*
 * Buys a town decoration. The id is stored, then checked against Models.con.townDecorations, and
 * ArgumentException is thrown if it is missing. On success the caller-given coin cost is logged as
 * a GameAnalytics sink with the id as its item.
 */
using System;
using drataVio.models;
using GameAnalyticsSDK;

namespace drataVio.core.actions {
public sealed class BuyAndStartTownDecoration : AbstractUserAction<DefaultResult> {
	private readonly int _decoID;
	private readonly int _coinsNeeded;

	public BuyAndStartTownDecoration(ActionButton button, int id, int coinsNeeded) : base("buyAndStartTownDecoration", button) {

		_decoID = id;
		_coinsNeeded = coinsNeeded;
		
		if (!Models.con.townDecorations.ContainsKey(_decoID)) {
			throw new ArgumentException(@"id = " + _decoID);
		}
		AddField("id", _decoID);
	}

	protected override void OnSuccess(DefaultResult result) {
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", _coinsNeeded, "buyAndStartTownDecoration", _decoID.ToString());
	}
}
}
