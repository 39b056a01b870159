/*
 * Keeps a bounded first-in, first-out list of the newest chat messages for one channel: adding the
 * 51st message drops the oldest.
 */
using System.Collections.Generic;
using System.Linq;

namespace drataVio.models.chat {
    internal class ChatHistory {
        public const int MAX_ENTRIES = 50;
        private readonly Queue<Message> messages = new Queue<Message>(MAX_ENTRIES);
        public void AddMessage(Message msg) {
            messages.Enqueue(msg);
            if (messages.Count > MAX_ENTRIES) {
                messages.Dequeue();
            }
        }
        public IEnumerable<Message> GetAllMessages() {
            return messages;
        }
        public IEnumerable<Message> GetLastMessages(int num) {
            return drataVio.core.Extensions.TakeLast(messages, num);
        }
        public int GetMaxMessageID() {
            // DefaultIfEmpty makes Max return 0 for an empty history instead of throwing.
            return messages.Select(m => m.messageID).DefaultIfEmpty().Max();
        }
    }
}
