/*
 * Pairs an ID with a type string that names the kind of recipient.
 */
namespace drataVio.models.messaging
{
    public class Recipient
    {
        public Recipient(int id, string type)
        {
            this.id = id;
            this.type = type;
        }
        
        public int id;
        public string type;
    }
}
