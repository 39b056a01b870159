/*
 * Holds a stars count and a needed count; Fire raises the static On event with this instance, and
 * does nothing when unsubscribed.
 */
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class XmasStarEvent : IServerEvent
    {
        public int stars;
        public int needed;

        #region Static

        public delegate void OnXmasStarEventDelegate(XmasStarEvent e);

        public static event OnXmasStarEventDelegate On;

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
