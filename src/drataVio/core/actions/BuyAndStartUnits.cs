/*
 * Buys units of one class. A negative count throws, but zero is allowed. The class goes out as its
 * enum name, and on success the caller-given price is logged as a coin sink.
 */
using System;
using GameAnalyticsSDK;
using drataVio.models;

namespace drataVio.core.actions {
public class BuyAndStartUnits : AbstractUserAction<DefaultResult> {

	private readonly UnitClass _unitClass;
	private int _price;

	public BuyAndStartUnits(ActionButton button, UnitClass clazz, int num, int coinsNeeded) : base("buyAndStartUnits", button) {
		if (num < 0) {
			throw new ArgumentException(@"num = " + num);
		}

		_unitClass = clazz;
		_price = coinsNeeded;
		AddField("class", _unitClass.ToString());
		AddField("num", num);
	}

	protected override void OnSuccess(DefaultResult result) {
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", _price, "buyAndStartUnits", _unitClass.ToString());
	}
}
}
