/*
 * Wraps one chat Message and passes it to the static On event's handlers when Fire runs; with no
 * subscriber nothing happens.
 */
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.chat;

namespace drataVio.core.serverEvent
{
    public class ChatMessageEvent : IServerEvent
    {
        public Message message;

        #region Static

        public delegate void OnChatMessageEventDelegate(ChatMessageEvent e);

        public static event OnChatMessageEventDelegate On;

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
