/*
 * Holds the data for a revenge fight: the battle ID, opponent, units, positions, wares and skin.
 * Its battle state comes from the shared map, looked up under the fixed revenge sector ID.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using drataVio.models;
using drataVio.models.types;
using drataVio.models.profiles;

namespace Assets.scripts.models {
	public sealed class Revenge {
		public int battleID;
		public IUserProfileable opponent;
		public Dictionary<string, int> units;
		public Dictionary<string, int> positions;
		public Ware wares;
		public string skin;

		public bool IsBattleActive() {
			return Models.map.activeBattles.ContainsKey(Constants.Sector.REVENGE_SECTOR_ID);
		}

		/// <summary>
		/// Returns null instead of throwing when no revenge battle is registered.
		/// </summary>
		public Map.ActiveBattle GetActiveBattle() {
			if (!IsBattleActive()) {
				return null;
			}
			return Models.map.activeBattles[Constants.Sector.REVENGE_SECTOR_ID];
		}
	}
}
