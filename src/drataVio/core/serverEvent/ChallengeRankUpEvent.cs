/*
 * Reports a new rank number to handlers of the static On event; Fire invokes On with this instance
 * only if a handler is attached.
 */
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class ChallengeRankUpEvent : IServerEvent
    {
        public int newRank;

        #region Static

        public delegate void OnChallengeRankUpEventEventDelegate(ChallengeRankUpEvent e);

        public static event OnChallengeRankUpEventEventDelegate On;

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
