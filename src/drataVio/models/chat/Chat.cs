/*
 * Keeps a process-wide chat store: Init creates the single instance, and its constructor
 * subscribes to server chat message events. Each incoming message is added to its channel's
 * history and then passed to OnBroadcast subscribers. Static accessors read the histories by
 * channel name.
 */
using System.Collections.Generic;

namespace drataVio.models.chat {
    internal sealed class Chat {
        public const string CHANNEL_NONE = "NONE";
        public const string CHANNEL_GLOBAL = "global";
        public const string CHANNEL_GROUP = "group";
        private static Chat _instance;
        /// <summary>
        /// Only the "global" and "group" histories exist; CHANNEL_NONE or any other name makes
        /// GetChannel throw ArgumentException.
        /// </summary>
        private Dictionary<string, ChatHistory> channels = new Dictionary<string, ChatHistory>(){{ "global", new ChatHistory() }, { "group", new ChatHistory() }};
        public delegate void OnChatMessageBroadcast(Message msg);
        private Chat() {
            drataVio.core.serverEvent.ChatMessageEvent.On += OnChatMessage;
        }
        public static event Chat.OnChatMessageBroadcast OnBroadcast;
        /// <summary>
        /// A second call throws, so the server event handler is registered only once.
        /// </summary>
        public static void Init() {
            if (_instance != null) {
                throw new System.InvalidOperationException("chat instance already exists");
            }
            _instance = new Chat();
        }
        /// <summary>
        /// The message is stored first, so an unknown chat type throws before it is broadcast.
        /// </summary>
        private void OnChatMessage(drataVio.core.serverEvent.ChatMessageEvent e) {
            AddMessage(e.message.chatType, e.message);
            Broadcast(e.message);
        }
        private void Broadcast(Message msg) {
            if (OnBroadcast != null) {
                OnBroadcast(msg);
            }
        }
        private void AddMessage(string type, Message msg) {
            GetChannel(type).AddMessage(msg);
        }
        /// <summary>
        /// msgNum -1, the default, returns the whole history of at most 50 messages; any other
        /// value takes the newest msgNum.
        /// </summary>
        public static IEnumerable<Message> GetChannelMessages(string type, int msgNum = -1) {
            if (msgNum == -1) {
                return GetChannel(type).GetAllMessages();
            }
            return GetChannel(type).GetLastMessages(msgNum);
        }
        /// <summary>
        /// Unlike the other accessors, this returns 0 instead of throwing before Init.
        /// </summary>
        public static int GetMaxMessageID(string type) {
            if (_instance == null) {
                return 0;
            }
            return GetChannel(type).GetMaxMessageID();
        }
        private static ChatHistory GetChannel(string type) {
            if (_instance == null) {
                throw new System.InvalidOperationException("instance is null");
            }
            ChatHistory channel;
            if (!_instance.channels.TryGetValue(type, out channel)) {
                throw new System.ArgumentException("chat channel " + type + " doesn't exist");
            }
            return channel;
        }
    }
}
