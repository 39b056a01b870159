/*
 * Sends a training reset type without checking it locally. On success the caller-given coin cost
 * is logged as a GameAnalytics sink under the "buyTrainingReset" item type.
 */
using drataVio.models;
using GameAnalyticsSDK;

namespace drataVio.core.actions {
public sealed class BuyAndStartTrainingReset : AbstractUserAction<DefaultResult> {
	private readonly string _resetType;
	private readonly int _resetCoins;
	
	public BuyAndStartTrainingReset(ActionButton button, string resetType, int resetCoins) : base("buyAndStartTrainingReset", button) {
		_resetType = resetType;
		_resetCoins = resetCoins;
		AddField("type", resetType);
	}
	
	protected override void OnSuccess(DefaultResult result) {
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", _resetCoins, "buyTrainingReset", _resetType);
	}
}
}
