/*
 * Fetches via GET the player's surrounding challenge ranking and the top players, reusing
 * GetRanking's additional type mappings for the profiles.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions
{
	public sealed class GetChallengeOverview : AbstractAction<GetChallengeOverview.Result>
	{
		public sealed class Result : AResult
		{
			public IProfile[] myRangeRanking;
			public IProfile[] topPlayersRanking;
		}

		public GetChallengeOverview() : base("getChallengeOverview", HttpMethod.Get, GetRanking.ADDITIONAL_MAPPINGS) { }
	}
}
