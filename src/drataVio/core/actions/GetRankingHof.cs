/*
 * Requests a HoF ranking for users or groups via GET, using GetRanking's profile mappings. Its
 * RankingType follows the same closed-instance pattern as GetRanking's, with two values. The
 * result adds month information and leaders to GetRanking.Result.
 */
using drataVio.models.profiles;
using System;

namespace drataVio.core.actions
{
	public sealed class GetRankingHof : AbstractAction<GetRankingHof.Result>
	{
		// The available types of rankings
		public sealed class RankingType
		{
			public static readonly RankingType HOF = new RankingType("hof");
			public static readonly RankingType GROUP_HOF = new RankingType("groupHof");

			private readonly string _type;

			private RankingType(string type)
			{
				this._type = type;
			}

			public override string ToString()
			{
				return this._type;
			}

			public static RankingType FromString(string type)
			{
				// Only an exact "hof" or "groupHof" matches; anything else, including null, throws
				// ArgumentException.
				switch(type)
				{
					case "hof": return HOF;
					case "groupHof": return GROUP_HOF;
					default: throw new ArgumentException("type = " + type);
				}
			}
		}

		// The result of a HoF ranking request
		public sealed class Result : GetRanking.Result
		{
			public int yearMonthIndex;
			public string[] yearMonth;
			public IProfile[] leaders;
		}

		public GetRankingHof(RankingType type, bool showPlayerRange, int yearMonthIndex) : base("getRankingHof", HttpMethod.Get,
			GetRanking.ADDITIONAL_MAPPINGS)
		{
			// The fields go out as type, yearMonthIndex and showPlayerRange, and the index is sent
			// unchanged without any range check here.
			AddField("type", type.ToString());
			AddField("yearMonthIndex", yearMonthIndex);
			AddField("showPlayerRange", showPlayerRange);
		}
	}
}
