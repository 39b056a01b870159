/*
 * Requests a new duel opponent through the token variant; on success it records only a design
 * event, with no resource amount.
 */
using GameAnalyticsSDK;

namespace drataVio.core.actions
{
	public class ChangeDuelOpponentWithToken : AbstractUserAction<GetDuelOpponent.Result>
	{

		public ChangeDuelOpponentWithToken(ActionButton button) : base("changeDuelOpponentWithToken", button) { }

		protected override void OnSuccess(GetDuelOpponent.Result result)
		{
			GameAnalytics.NewDesignEvent("changeDuelOpponentWithToken");
		}
	}
}
