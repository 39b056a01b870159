/*
 * Describes a reward by eventType, clazz, type and num; Fire forwards this instance to each
 * handler of the static On event when any is subscribed.
 */
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class XmasRewardEvent : IServerEvent
    {
        public string eventType;
        public string clazz;
        public string type;
        public int num;

        #region Static

        public delegate void OnXmasRewardEventDelegate(XmasRewardEvent e);

        public static event OnXmasRewardEventDelegate On;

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
