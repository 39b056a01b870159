/*
 * Wraps one User.UserQuest and hands it to the static On event's handlers when Fire runs; without
 * handlers the call is skipped.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class QuestEvent : IServerEvent
    {
        public User.UserQuest quest;

        #region Static

        public delegate void OnQuestEventDelegate(QuestEvent e);

        public static event OnQuestEventDelegate On;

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
