/*
 * Requests finishing a transport but sends only its ware type. The caller supplies the coin price,
 * which is stored and reported as a coin sink when the request succeeds.
 */
using GameAnalyticsSDK;
using static drataVio.models.Map;

namespace drataVio.core.actions
{
	public sealed class FinishTransport : AbstractUserAction<DefaultResult>
	{
		private readonly int _price;
		private Transport _transport;

		public FinishTransport(ActionButton button, Transport transport, int coinPrice) : base("finishTransport", button)
		{
			this._transport = transport;
			this._price = coinPrice;
			AddField("wareType", this._transport.wareType);
		}

		protected override void OnSuccess(DefaultResult result)
		{
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coin", this._price, "finishTransport", "finishTransport");
		}
	}
}
