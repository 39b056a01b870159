/*
 * Requests the happening ranking via GET with GetRanking's mappings; its Result extends
 * GetRanking.Result with a separate leaders list.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions
{
	public sealed class GetRankingHappening : AbstractAction<GetRankingHappening.Result>
	{
		public sealed class Result : GetRanking.Result
		{
			public IProfile[] leaders;
		}

		public GetRankingHappening(bool showPlayerRange) : base("getRankingHappening", HttpMethod.Get, GetRanking.ADDITIONAL_MAPPINGS)
		{
			AddField("showPlayerRange", showPlayerRange);
		}
	}
}
