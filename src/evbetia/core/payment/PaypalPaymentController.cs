/*
 * Handles purchases through PayPal. The constructor subscribes to Payment.Changed right away. Each
 * change rebuilds the product list from the user's payment products that have a matching config
 * item, prices them in Models.user.currency, and marks the controller ready. GetProducts returns a
 * promise that a coroutine resolves once the controller is ready. PurchaseProduct runs a server
 * action with the product and offer IDs and opens the URL it returns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.payment;
using RSG;
using scene;

namespace evbetia.core.payment
{
    public class PaypalPaymentController : IPaymentController {

        private List<ISealPaymentProductModel> _products;
        private bool _initialized;

        public PaypalPaymentController() {
            // No currency request is needed first, so the handler is subscribed at construction.
            Payment.Changed += OnPaymentChanged;
        }

        private void OnPaymentChanged()
        {
            _products = new List<ISealPaymentProductModel>(Models.con.paymentItems.Count());
            foreach (var paymentProduct in Models.payment.products)
            {
                // The first matching config item is used, and products without one are left out;
                // products A, B and C with items for A and C give A then C.
                var paymentItem =
                    Models.con.paymentItems.FirstOrDefault(p => p.productID.Equals(paymentProduct.productID));
                if (paymentItem != null)
                {
                    // Currency is read from the user model at rebuild time, so a later currency
                    // change shows only after the next payment change.
                    _products.Add(new PaypalPaymentProduct(paymentProduct, paymentItem, Models.user.currency));
                }
            }
            _initialized = true;
        }

        public void PurchaseProduct(string productId)
        {
            // 0 stands for no active offer.
            var offerID = Models.payment.HasActiveOffer() ? Models.payment.offer.offerID : 0;

            // Creates the PayPal payment on the server, then opens its approval page.
            new drataVio.core.actions.CreatePaypalPayment(productId, offerID).Run(
                                    result => {
                                        // The browser opens only from the success callback, using
                                        // the approvalUrl in the result.
                                        Application.OpenURL(result.approvalUrl);
                                    } );
        }

        private string GetPaymentMode()
        {
            return "live";
        }

        public IPromise<ISealPaymentProductModel[]> GetProducts() {
            Promise<ISealPaymentProductModel[]> promise = new Promise<ISealPaymentProductModel[]>();
            // Hosted by GameController's MonoBehaviour because this class cannot start coroutines.
            GameController.instance.StartCoroutine(FullfillProductPromise(promise));
            return promise;
        }

        private IEnumerator FullfillProductPromise(IPendingPromise<ISealPaymentProductModel[]> promise) {
        
            // Polls once per frame until a payment change has filled the list; until then the
            // promise stays pending.
            while (!_initialized) {
                yield return null;
            }
        
            promise.Resolve(_products.ToArray());
        }
    
        /// <summary>
        /// Wraps a payment product and its config item for ISealPaymentProductModel, pricing it in
        /// the currency captured when the list was built.
        /// </summary>
        public sealed class PaypalPaymentProduct : ISealPaymentProductModel {

            private readonly PaymentProductModel _paymentProduct;
            private readonly PaymentItem _paymentItem;
            private readonly string _userCurrency;

            public PaypalPaymentProduct(PaymentProductModel paymentProduct, PaymentItem paymentItem, string userCurrency) {
                _paymentProduct = paymentProduct;
                _paymentItem = paymentItem;
                _userCurrency = userCurrency;
            }

            /// <summary>
            /// Explicit implementations, callable only through the interface.
            /// </summary>
            string ISealPaymentProductModel.GetProductID()
            {
                return _paymentProduct.productID;
            }

            string ISealPaymentProductModel.GetLocalizedPrice()
            {
                return _paymentItem.GetPriceByCurrency(_userCurrency);
            }

            public string GetIconID() {
                return _paymentProduct.iconID;
            }

            public int GetCoins() {
                return _paymentProduct.coins;
            }

            public int GetBonus() {
                return _paymentProduct.bonus;
            }

            public PaymentLabelType GetPaymentLabelType() {
                return _paymentProduct.label;
            }
            
            public System.DateTime? GetExpire() {
                return _paymentProduct.dtExpire;
            }

            /// <summary>
            /// Each is/as pair tests for a product subtype; the getter returns null for other
            /// subtypes.
            /// </summary>
            public bool IsBagProduct() {
                return _paymentProduct is PaymentProductWithBagsModel;
            }

            public PaymentProductWithBagsModel GetBagProduct() {
                return _paymentProduct as PaymentProductWithBagsModel;
            }

            public bool IsCollectionProduct() {
                return _paymentProduct is PaymentProductCollectionModel;
            }

            public PaymentProductCollectionModel GetCollectionProduct() {
                return _paymentProduct as PaymentProductCollectionModel;
            }
        }
    }
}
