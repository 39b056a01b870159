/*
 * Saves unit training settings from a button, sending the whole dictionary keyed by string as one
 * params JSON string.
 */
using System.Collections.Generic;
using drataVio.models;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class SetTraining : AbstractUserAction<DefaultResult> {
        public SetTraining(ActionButton button, Dictionary<string, Town.UnitTraining> training) :
            base("setTraining", button) {

            AddField("params", JsonConvert.SerializeObject(training));
        }
    }
}
