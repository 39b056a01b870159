using drataVio.models.profiles;
using System;

namespace drataVio.core.actions
{
	/** Action used to get all group wars of the user's group */
	public sealed class GetGroupWars : AbstractAction<GetGroupWars.Result>
	{
		/** The result of a group war request */
		public class Result : AResult
		{
			public GroupWarEntry[] groupWars;
		}

		/** A single group war entry of the group war result */
		public class GroupWarEntry
		{
			public int warID;
			public GroupProfile opponent;
			public DateTime dtStart;
			public DateTime? dtEnd;
			public int points;
			public int opponentPoints;

			/// <summary>
			/// Same rule as GroupWarInfo: a finished war with strictly more points, ties lose.
			/// </summary>
			public bool IsVictory() { return dtEnd.HasValue && points > opponentPoints; }

			public bool IsActive() { return !dtEnd.HasValue; }
		}

		public GetGroupWars() : base("getGroupWars", HttpMethod.Get) { }

	}
}
