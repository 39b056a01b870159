/*
 * Saves the town defense layout from a button as one params JSON string and reads the reply as
 * battle info.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class SetTownDefense : AbstractUserAction<GetBattleInfo.Result> {
        public SetTownDefense(ActionButton button, Dictionary<string, int> _units, Dictionary<string, int> _positions,
            string[] _boosters) :
            base("setTownDefense", button) {

            // The anonymous members keep their leading underscores as JSON keys, for example
            // _units and _boosters.
            AddField("params", JsonConvert.SerializeObject(new
                {
                    _units,
                    _positions,
                    _boosters
                }));
        }
    }
}
