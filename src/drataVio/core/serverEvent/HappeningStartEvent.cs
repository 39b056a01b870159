/*
 * Announces a happening type with its end time; Fire raises the static On event with this
 * instance, and does nothing when unsubscribed.
 */
using System;

namespace drataVio.core.serverEvent
{
    public class HappeningStartEvent : IServerEvent
    {
        public string type;
        public DateTime dtEnd;

        #region Static

        public delegate void OnHappeningStartEventDelegate(HappeningStartEvent e);

        public static event OnHappeningStartEventDelegate On;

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
