/*
 * Provides a payment controller with no store: PurchaseProduct does nothing, and GetProducts
 * returns an already resolved promise holding an empty array.
 */
using RSG;

namespace evbetia.core.payment {
    public class StandaloneWinPaymentController : IPaymentController {
        public StandaloneWinPaymentController() {
        }
        
        public void PurchaseProduct(string productId) {
        }

        public IPromise<ISealPaymentProductModel[]> GetProducts() {
            Promise<ISealPaymentProductModel[]> promise = new Promise<ISealPaymentProductModel[]>();
            promise.Resolve(new ISealPaymentProductModel[0]);
            return promise;
        }
    }
}
