/*
 * Holds one duel's opponent, unit and position maps, wares and skin. Its battle state is looked up
 * in the shared map model under the fixed duel sector ID, and GetActiveBattle returns null when no
 * battle is running.
 */
using System.Collections.Generic;

namespace drataVio.models {
    public sealed class Duel {
        public drataVio.models.profiles.IUserProfileable opponent;
        public Dictionary<string, int> units;
        public Dictionary<string, int> positions;
        public drataVio.models.types.Ware wares;
        public string skin;
        public bool IsBattleActive() {
            return Models.map.activeBattles.ContainsKey(Constants.Sector.DUEL_SECTOR_ID);
        }
        public Map.ActiveBattle GetActiveBattle() {
            if (!IsBattleActive()) {
                return null;
            }
            return Models.map.activeBattles[Constants.Sector.DUEL_SECTOR_ID];
        }
    }
}
