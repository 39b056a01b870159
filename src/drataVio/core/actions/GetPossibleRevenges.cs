using drataVio.models.profiles;
using System;

namespace drataVio.core.actions
{
	/** Action used to get a list of possible revenge battles */
	public class GetPossibleRevenges : AbstractAction<GetPossibleRevenges.Result>
	{
		/** A single battle entry of the battle result */
		public sealed class RevengeEntry
		{
			public int battleID;
			/// <summary>
			/// The last time this revenge can be taken.
			/// </summary>
			public DateTime dtRevengeEnd;
			public string role;
			public string result;
			public bool isGroupWar;
			public IProfile opponent;
			public int revengeID;
		}

		/** The result of a battle request */
		public sealed class Result : AResult
		{
			/// <summary>
			/// Entries are revenge entries, even though the field is named battles.
			/// </summary>
			public RevengeEntry[] battles;
		}

		public GetPossibleRevenges() : base("getPossibleRevenges", HttpMethod.Get) { }
	}
}
