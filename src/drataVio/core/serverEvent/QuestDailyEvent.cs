/*
 * Wraps one User.UserQuest; Fire passes this instance to handlers of this class's static On event,
 * which is separate from QuestEvent's own On event.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class QuestDailyEvent : IServerEvent
    {
        public User.UserQuest quest;

        #region Static

        public delegate void OnQuestDailyEventDelegate(QuestDailyEvent e);

        public static event OnQuestDailyEventDelegate On;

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
