namespace drataVio.models {
    public sealed class Duel {
        public drataVio.models.profiles.IUserProfileable opponent;
        public System.Collections.Generic.Dictionary<string, int> units;
        public System.Collections.Generic.Dictionary<string, int> positions;
        public drataVio.models.types.Ware wares;
        public string skin;
        public bool IsBattleActive() {
            // The key 500 is Sector.DUEL_SECTOR_ID.
            return Models.map.activeBattles.ContainsKey(500);
        }
        public Map.ActiveBattle GetActiveBattle() {
            if (!IsBattleActive()) {
                return null;
            }
            return Models.map.activeBattles[500];
        }
    }
}
