/*
 * Carries an Achievement to every subscriber of the static On event; Fire invokes On with this
 * instance and does nothing when no handler is attached.
 */
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;

namespace drataVio.core.serverEvent
{
    public class AchievementEvent : IServerEvent
    {
        public Achievement achievement;

        #region Static

        public delegate void OnAchievementEventDelegate(AchievementEvent e);

        public static event OnAchievementEventDelegate On;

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
