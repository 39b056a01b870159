/*
 * Starts a battle from a button, packing sector, units, positions, boosters, defender and original
 * battle IDs into one params JSON string, and reads back battle info.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class StartBattle : AbstractUserAction<GetBattleInfo.Result> {
        public StartBattle(ActionButton button, int _sectorID, Dictionary<string, int> _units, Dictionary<string, int> _positions, string[] _boosters,
                int _defenderUserID, int _originalBattleID) :
            base("startBattle", button) {

            // The JSON keys match the parameter names, leading underscores included.
            AddField("params", JsonConvert.SerializeObject(new {
                _sectorID,
                _units,
                _positions,
                _boosters,
                _defenderUserID,
                _originalBattleID
            }));
        }
    }
}
