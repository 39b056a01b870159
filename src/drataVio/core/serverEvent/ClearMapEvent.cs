/*
 * Fire passes this event and its TownMapStats to the handlers of the static On event, and does
 * nothing when none are attached.
 */
using drataVio.core.actions;
using drataVio.models;
using System.Collections.Generic;

namespace drataVio.core.serverEvent
{
    public class ClearMapEvent : IServerEvent
    {
        public TownMapStats townMapStats;

        #region Static

        public delegate void OnClearMapEventDelegate(ClearMapEvent e);

        public static event OnClearMapEventDelegate On;

        #endregion

        #region API
        public void Fire()
        {
            if (On != null)
                On(this);
        }
        #endregion

        /// <summary>
        /// Plain data holder whose public fields are set by whoever builds the event, so rewards
        /// stays null unless assigned.
        /// </summary>
        public sealed class TownMapStats
        {
            public int iteration;
            public int killed;
            public int lost;
            public int ops;
            public int duration;
            public Dictionary<string/*ware type*/, int/*amount*/> rewards;
            public int rankPoints;
        }
    }
}
