/*
 * Starts a purchase by product ID and lists the products through an RSG promise.
 */
namespace evbetia.core.payment {
	public interface IPaymentController {
		void PurchaseProduct(string productId);

		RSG.IPromise<ISealPaymentProductModel[]> GetProducts();
	}
}
