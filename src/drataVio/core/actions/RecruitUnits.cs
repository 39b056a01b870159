/*
 * Recruits num units of one class from a button, sending the class as its enum name.
 */
using System;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class RecruitUnits : AbstractUserAction<DefaultResult> {
        public RecruitUnits(ActionButton button, models.UnitClass clazz, int num) :
            base("recruitUnits", button) {

            // Negative counts throw before any field is added; zero is accepted.
            if (num < 0) {
                throw new ArgumentException("num = " + num);
            }

            AddField("class", clazz.ToString());
            AddField("num", num);
        }
    }
}
