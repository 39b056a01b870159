/*
 * Sends the user ID, decoration ID and ware type to buy a decoration ware; the reply is parsed as
 * GetUser.Result.
 */
using drataVio.models;
using GameAnalyticsSDK;

namespace drataVio.core.actions {

public class BuyDecorationWare : AbstractUserAction<GetUser.Result>
{
	public BuyDecorationWare(ActionButton button, int userID, int decorationID, string wareType) : base("buyDecorationWare", button)
	{
		AddField("userID", userID);
		AddField("decorationID", decorationID);
		AddField("wareType", wareType);
	}
}
}
