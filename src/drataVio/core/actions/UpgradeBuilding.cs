/*
 * Upgrades the building of the given type from a button.
 */
using System;
using drataVio.models;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class UpgradeBuilding : AbstractUserAction<DefaultResult> {
        public UpgradeBuilding(ActionButton button, string type) :
            base("upgradeBuilding", button) {

            // A type that is not a key in the config's buildings dictionary throws before any
            // field is added.
            if (!Models.con.buildings.ContainsKey(type)) {
                throw new ArgumentException("type = " + type);
            }

            AddField("type", type);
        }
    }
}
