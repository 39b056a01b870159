/*
 * Data for one post in a message thread: ID, time, text, and both a `writer` and a `userWriter`
 * profile.
 */
using System;
using drataVio.models.profiles;
namespace drataVio.models.messaging
{
    public sealed class Post
    {
        public int messageID;
        public DateTime dt;
        public string message;
        public IProfile writer;
        public IProfile userWriter;
    }
}
