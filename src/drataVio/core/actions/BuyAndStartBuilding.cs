/*
 * Starts a building purchase after checking that the type exists in Models.con.buildings, throwing
 * ArgumentException otherwise. On success it records a coin sink in GameAnalytics, using the
 * caller-supplied coin count and the building's type.
 */
using System;
using GameAnalyticsSDK;
using drataVio.models;

namespace drataVio.core.actions {
public sealed class BuyAndStartBuilding : AbstractUserAction<DefaultResult> {

	private readonly drataVio.models.Constants.Building _building;
	private readonly int _coinsNeeded;

	public BuyAndStartBuilding(ActionButton button, string type, int coinsNeeded) : base("buyAndStartBuilding", button) {
		if (!Models.con.buildings.TryGetValue(type, out _building)) {
			throw new ArgumentException(@"type = " + type);
		}
		_coinsNeeded = coinsNeeded;
		AddField("type", type);
	}
	
	protected override void OnSuccess(DefaultResult result) {
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", _coinsNeeded, "buyAndStartBuilding", _building.type);
	}
}
}
