/*
 * Data for one chat message: channel type, ID, time, text and the writer's profile.
 */
using System;
using drataVio.models.profiles;

namespace drataVio.models.chat
{
    public sealed class Message
    {
        public string chatType;
        public int messageID;
        public DateTime dt;
        public string message;
        public IProfile writer;
    }
}
