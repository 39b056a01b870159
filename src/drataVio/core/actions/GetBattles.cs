using drataVio.models.profiles;
using System;
using static drataVio.models.Constants;

namespace drataVio.core.actions
{
	/** Action used to get all active battles of the user */
	public class GetBattles : AbstractAction<GetBattles.Result>
	{
		/** A single battle entry of the battle result */
		public sealed class BattleEntry
		{
			/// <summary>
			/// The Is* helpers below depend only on sectorID.
			/// </summary>
			public int battleID;
			public int sectorID;
			public DateTime dtEnd;
			public string role;
			public string result;
			public IProfile opponent;
			public int revengeID;

			/// <summary>
			/// Same sector checks as in GetBattleInfo.Result, applied to one entry.
			/// </summary>
			public bool IsChallenge() { return Sector.IsChallenge(sectorID); }

			public bool IsGroupWar() { return Sector.IsGroupWar(sectorID); }

			public bool IsRevenge() { return Sector.IsRevenge(sectorID); }

			public bool IsDuel() { return Sector.IsDuel(sectorID); }

			public bool IsTown() { return Sector.IsTown(sectorID); }

			public bool IsTransport() { return Sector.IsTransport(sectorID); }

			public bool IsOutpost() { return Sector.IsOutpost(sectorID); }

			public bool IsHalloweenBoss() { return Sector.IsHalloweenBoss(sectorID); }
		}

		/** The result of a battle request */
		public sealed class Result : AResult
		{
			public BattleEntry[] battles;
		}

		/// <summary>
		/// Takes no parameters; the server returns the user's battles.
		/// </summary>
		public GetBattles() : base("getBattles", HttpMethod.Get) { }

	}
}
