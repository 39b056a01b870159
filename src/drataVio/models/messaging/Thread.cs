/*
 * Summary of one message thread: its ID, status, latest message fields, the writer and all
 * participant profiles.
 */
using drataVio.models.messaging;
using drataVio.models.profiles;
using System;

namespace drataVio.models.messaging
{
    public sealed class Thread
    {
        public int threadID;
        public DateTime dt;
        public int messageID;
        public string message;
        public string status;
        public IProfile writer;
        public IProfile[] participants;
    }
}
