/*
 * Requests a ranking of a chosen type via GET, optionally including the player's range.
 * RankingType is a closed set of four instances whose strings are sent as the type field.
 * ADDITIONAL_MAPPINGS is passed to the base constructor here and by the challenge, happening and
 * HoF actions, and it pairs string keys with the rank profile subclasses below.
 */
using drataVio.models.profiles;
using System;
using System.Collections.Generic;

namespace drataVio.core.actions
{
	/** Action for requesting a ranking */
	public sealed class GetRanking : AbstractAction<GetRanking.Result>
	{
		public static readonly Dictionary<string, Type> ADDITIONAL_MAPPINGS =
			new Dictionary<string, Type>
			{ { "userRank", typeof(UserRankProfile) }, { "userChallengeRank", typeof(UserChallengeRankProfile) }, { "groupRank", typeof(GroupRankProfile) } };

		// The available types of rankings
		public sealed class RankingType
		{
			public static readonly RankingType BATTLE = new RankingType("battle");
			public static readonly RankingType CHALLENGE = new RankingType("challenge");
			public static readonly RankingType TOWN = new RankingType("town");
			public static readonly RankingType GROUP = new RankingType("group");

			private readonly string _type;

			/// <summary>
			/// The private constructor keeps the four static fields as the only instances, so
			/// RankingType values can be compared by reference.
			/// </summary>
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
				// Matching is exact and case-sensitive; null or any other string, such as
				// "Battle", throws ArgumentException.
				switch(type)
				{
					case "battle": return BATTLE;
					case "challenge": return CHALLENGE;
					case "town": return TOWN;
					case "group": return GROUP;
					default: throw new ArgumentException("type = " + type);
				}
			}
		}

		// A profile that is returned in a ranking query
		public sealed class UserRankProfile : UserProfile
		{
			public int position;
			public int score;
		}
		public sealed class UserChallengeRankProfile : UserProfile
		{
			public int position;
			public int score;
			public int challengeRank;
		}
		public sealed class GroupRankProfile : GroupProfile
		{
			public int position;
			public int score;
		}

		// The result of a ranking request
		public class Result : AResult
		{
			public string type;
			public IProfile[] ranking;
			public IProfile player;
			public bool showPlayerRange;
		}

		public GetRanking(RankingType type, bool showPlayerRange) : base("getRanking", HttpMethod.Get, ADDITIONAL_MAPPINGS)
		{
			// The type is sent in its string form; for example, CHALLENGE becomes "challenge".
			AddField("type", type.ToString());
			AddField("showPlayerRange", showPlayerRange);
		}
	}
}
