/*
 * Receipt payload as a JSON string, with its signature.
 */
namespace drataVio.models.payment
{
    public class GooglePlayReceipt
    {
        public string json;
        public string signature;
    }
}
