/*
 * Fetches one group war by ID via GET and offers helpers over its data. A war counts as active
 * while dtEnd has no value. The award helpers merge both sides' members and pick the first entry
 * of a three-key ordering.
 */
using drataVio.models.profiles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace drataVio.core.actions
{
	public sealed class GetGroupWarInfo : AbstractAction<GetGroupWarInfo.Result>
	{
		public class Result : AResult
		{
			public GroupWarInfo warInfo;
		}

		public class GroupWarInfo
		{
			public int warID;
			public DateTime dtStart;
			public DateTime? dtEnd;
			public GroupProfile opponent;
			public int hofPoints;
			public int opponentHofPoints;
			public int points;
			public int opponentPoints;
			public GroupWarMemberStats[] members;
			public GroupWarMemberStats[] opponentMembers;

			/// <summary>
			/// An active war is never a victory, and a finished war with equal points is not one
			/// either.
			/// </summary>
			public bool IsVictory() { return !IsActive() && points > opponentPoints; }

			public bool IsActive() { return !dtEnd.HasValue; }

			private IEnumerable<GroupWarMemberStats> allMembers
			{
				// Both arrays must be non-null, because Concat throws ArgumentNullException
				// otherwise.
				get { return members.Concat(opponentMembers); }
			}

			public GroupWarMemberStats GetMVP() // member with highest points
			{
				// Ties on points go to more kills, then to the lowest userID; for example, 10
				// points, 3 kills and ID 7 against 10 points, 5 kills and ID 2 picks ID 2. First
				// throws InvalidOperationException when both lists are empty.
				return allMembers.OrderByDescending(x => x.points).ThenByDescending(x => x.killed).ThenBy(x => x.profile.userID).First();
			}

			public GroupWarMemberStats GetMostDangerous() // member with highest killed
			{
				return allMembers.OrderByDescending(x => x.killed).ThenByDescending(x => x.points).ThenBy(x => x.profile.userID).First();
			}

			public GroupWarMemberStats GetMostActive() // member with highest ops
			{
				return allMembers.OrderByDescending(x => x.ops).ThenByDescending(x => x.points).ThenBy(x => x.profile.userID).First();
			}
		}

		public class GroupWarMemberStats
		{
			public UserProfile profile;
			public int points;
			public int killed;
			public int lost;
			public int ops;
		}

		public GetGroupWarInfo(int warID) : base("getGroupWarInfo", HttpMethod.Get)
		{
			AddField("warID", warID);
		}
	}
}
