/*
 * Fetches one battle by ID via GET and describes the reply: the participants, the winner, the
 * timing and a Battle record with both teams, loot and per-turn data. The Is helpers classify the
 * battle by passing sectorID to the matching Constants.Sector predicate, so the sector ID alone
 * decides which kind it is.
 */
using drataVio.models.profiles;
using System;
using System.Collections.Generic;

namespace drataVio.core.actions
{
	/** Action used to get battle info */
	public sealed class GetBattleInfo : AbstractAction<GetBattleInfo.Result>
	{
		/// <summary>
		/// Holds the state of one side: unit counts keyed by string before and after the fight,
		/// booster names, positions and a skin name.
		/// </summary>
		public sealed class BattleTeam
		{
			public Dictionary<string, int> startUnits;
			public Dictionary<string, int> endUnits;
			public string[] boosters;
			public Dictionary<string, int> positions;
			public string skin;
		}

		public sealed class TurnStruct
		{
			public int[][] a;
			public int[][] d;
		}

		public sealed class Battle
		{
			public BattleTeam attacker;
			public BattleTeam defender;
			public int medEvac;
			public drataVio.models.types.Ware loot;
			public int rankPoints;
			public TurnStruct[] turns;
		}

		/** The result of a battle info */
		public sealed class Result : AResult
		{
			public int battleID;
			public int sectorID;
			public string winner;
			public int revengeID;
			public IProfile attacker;
			public IProfile defender;
			public Battle battle;
			public DateTime dtStart;
			public DateTime dtEnd;

			/// <summary>
			/// These helpers hold no state of their own, so their answers change only when sectorID
			/// changes.
			/// </summary>
			public bool IsChallenge() { return models.Constants.Sector.IsChallenge(sectorID); }

			public bool IsGroupWar() { return models.Constants.Sector.IsGroupWar(sectorID); }

			public bool IsRevenge() { return models.Constants.Sector.IsRevenge(sectorID); }

			public bool IsDuel() { return models.Constants.Sector.IsDuel(sectorID); }

			public bool IsTown() { return models.Constants.Sector.IsTown(sectorID); }

			public bool IsTransport() { return models.Constants.Sector.IsTransport(sectorID); }

			public bool IsOutpost() { return models.Constants.Sector.IsOutpost(sectorID); }

			public bool IsHalloweenBoss() { return models.Constants.Sector.IsHalloweenBoss(sectorID); }
		}

		public GetBattleInfo(int battleID) : base("getBattleInfo", HttpMethod.Get)
		{
			AddField("battleID", battleID);
		}
	}
}
