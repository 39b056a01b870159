/*
 * Carries an item type string and its end time; Fire forwards this instance to handlers of the
 * static On event when any are subscribed.
 */
using drataVio.models;
using System;

namespace drataVio.core.serverEvent
{
    public class DurationItemExpiredEvent : IServerEvent
    {
        public string type;
        public DateTime dtEnd;
        #region Static

        public delegate void OnDurationItemExpiredEventDelegate(DurationItemExpiredEvent e);

        public static event OnDurationItemExpiredEventDelegate On;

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
