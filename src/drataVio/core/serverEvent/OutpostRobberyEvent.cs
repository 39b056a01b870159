/*
 * Names a ware type together with an end time; Fire forwards this instance to every handler of the
 * static On event, and does nothing if On is null.
 */
using drataVio.core.actions;
using drataVio.models;
using System;

namespace drataVio.core.serverEvent
{
    public class OutpostRobberyEvent : IServerEvent
    {
        public string wareType;
        public DateTime dtEnd;

        #region Static

        public delegate void OnOutpostRobberyEventDelegate(OutpostRobberyEvent e);

        public static event OnOutpostRobberyEventDelegate On;

        #endregion

        #region API
        public void Fire()
        {
            if (On != null)
                On(this);
        }
        #endregion
    }
}
