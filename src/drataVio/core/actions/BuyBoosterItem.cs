/*
 * Buys booster charges after looking up the type in Models.con.boosterItems. On success the logged
 * coin sink is the unit cost times the count, so 20 coins per charge times 3 charges gives 60.
 */
using drataVio.models;
using GameAnalyticsSDK;

namespace drataVio.core.actions {
public sealed class BuyBoosterItem : AbstractUserAction<DefaultResult> {
	private readonly drataVio.models.Constants.BoosterItem _booster;
	private readonly int _num;

	public BuyBoosterItem(ActionButton button, string type, int num) : base("buyBoosterItem", button) {
		if (!Models.con.boosterItems.TryGetValue(type, out _booster)) {
			throw new System.ArgumentException(@"type = " + type);
		}
		_num = num;
		AddField("type", type);
		AddField("charges", num);
	}

	protected override void OnSuccess(DefaultResult result) {
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", _booster.coin*_num, "buyBoosterItem", _booster.type);
	}
}
}
