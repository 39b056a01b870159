/*
 * Store receipt data: a sandbox flag, the user ID and the receipt ID.
 */
namespace drataVio.models.payment
{
    public class AmazonReceipt
    {
        public bool isSandbox;
        public string userId;
        public string receiptId;
    }
}
