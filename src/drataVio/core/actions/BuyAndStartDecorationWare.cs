/*
 * Sends the user ID, decoration ID and ware type; the reply is parsed as GetUser.Result.
 */
using drataVio.models;
using GameAnalyticsSDK;

namespace drataVio.core.actions {
public class BuyAndStartDecorationWare : AbstractUserAction<GetUser.Result>
{
	public BuyAndStartDecorationWare(ActionButton button, int userID, int decorationID, string wareType) : base("buyAndStartDecorationWare", button)
	{
		AddField("userID", userID);
		AddField("decorationID", decorationID);
		AddField("wareType", wareType);
	}
}
}
