/*
 * Starts a PayPal payment for a product and offer without an action button; the result carries the
 * approval URL returned by the server.
 */
namespace drataVio.core.actions
{
	public class CreatePaypalPayment : AbstractAction<CreatePaypalPayment.Result>
	{
		/** The result of an CreatePaypalPayment request */
		public class Result : AResult
		{
			public string approvalUrl;
		}

		public CreatePaypalPayment(string productID, int offerID) : base("createPaypalPayment")
		{
			AddField("productID", productID);
			AddField("offerID", offerID);
		}
	}
}
