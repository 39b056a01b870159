/*
 * Handles purchases through the Facebook canvas. The constructor first asks Facebook for the
 * player's currency, and only once it arrives does it subscribe to Payment.Changed. Each change
 * rebuilds the product list by pairing every payment product with its matching config payment
 * item, then marks the controller ready. GetProducts returns a promise that a coroutine resolves
 * once the controller is ready. PurchaseProduct builds a payment URL from game, user, offer,
 * currency and product and hands it to FB.Canvas.Pay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using drataVio;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.payment;
using RSG;
using scene;

namespace evbetia.core.payment {
    public class FacebookPaymentController : IPaymentController {

        /// <summary>
        /// Rebuilt on each payment change; null until the first one.
        /// </summary>
        private List<ISealPaymentProductModel> _products;
        private bool initialized;
        /// <summary>
        /// Facebook's user_currency, used both for each product's price lookup and in the purchase
        /// URL.
        /// </summary>
        private string _userCurrency;

        public FacebookPaymentController() {
        
            App.instance.facebook.GetCurrency()
                .Done(
                    currency => {
                        _userCurrency = currency.user_currency;
                        // Subscribing only after the currency is known keeps products from being
                        // built without it; if the request fails, initialized stays false and
                        // GetProducts promises stay pending.
                        Payment.Changed += OnPaymentChanged;
                    },
                    error => {
                        UnityEngine.Debug.LogError(error);
                        // A failure is logged and reported to the server as a client error under
                        // the key FBPaymentFailed.
                        new drataVio.core.actions.ReportClientError(new Dictionary<string, string>() { { "FBPaymentFailed",  error.ToString()} }).Run();
                    }
                );
        }

        private void OnPaymentChanged()
        {
            _products = new List<ISealPaymentProductModel>(Models.con.paymentItems.Count());
            foreach (var paymentProduct in Models.payment.products)
            {
                // The first config item with a matching productID is used, and products without
                // one are skipped; products A, B and C with items for A and C give two entries, A
                // then C.
                var paymentItem =
                    Models.con.paymentItems.FirstOrDefault(p => p.productID.Equals(paymentProduct.productID));
                if (paymentItem != null)
                {
                    _products.Add(new FacebookPaymentProduct(paymentProduct, paymentItem, _userCurrency));
                }
            }
            // Set only after the list is filled, so the polling coroutine resolves with the full
            // list.
            initialized = true;
        }
    
        public void PurchaseProduct(string productId)
        {
            // offerID falls back to 0 when the payment model has no active offer.
            string url = string.Format("{0}/fbProductApp.php?gameID={1}&userID={2}&offerID={3}&currency={4}&product={5}",
                Request.PAYMENT_BASE_URL, Models.con.game.gameID, Models.user.userID,
                Models.payment.HasActiveOffer() ? Models.payment.offer.offerID : 0, _userCurrency, productId);
            
            // Requests the purchaseitem action with quantity 1, leaves the other optional
            // arguments null and ignores the response.
            FB.Canvas.Pay(url, "purchaseitem", 1, null, null, null, null, null, response =>
                {
                } );
        }
        

        public IPromise<ISealPaymentProductModel[]> GetProducts() {
            Promise<ISealPaymentProductModel[]> promise = new Promise<ISealPaymentProductModel[]>();
            // Hosted by GameController's MonoBehaviour, since this class cannot start coroutines
            // itself.
            GameController.instance.StartCoroutine(FullfillProductPromise(promise));
            return promise;
        }

        private IEnumerator FullfillProductPromise(IPendingPromise<ISealPaymentProductModel[]> promise) {
        
            // Waits one frame per pass until a payment change has built the list.
            while (!initialized) {
                yield return null;
            }
        
            promise.Resolve(_products.ToArray());
        }
    
        /// <summary>
        /// Adapts one payment product and its config item to ISealPaymentProductModel, pricing it
        /// in the currency captured at construction.
        /// </summary>
        public sealed class FacebookPaymentProduct : ISealPaymentProductModel {

            private readonly PaymentProductModel _paymentProduct;
            private readonly PaymentItem _paymentItem;
            private readonly string _userCurrency;

            public FacebookPaymentProduct(PaymentProductModel paymentProduct, PaymentItem paymentItem, string userCurrency) {
                _paymentProduct = paymentProduct;
                _paymentItem = paymentItem;
                _userCurrency = userCurrency;
            }
        

            /// <summary>
            /// An explicit interface implementation, callable only through an
            /// ISealPaymentProductModel reference.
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

            public DateTime? GetExpire() {
                return _paymentProduct.dtExpire;
            }

            /// <summary>
            /// Each is/as pair tests for a product subtype; the getter returns null when the
            /// product is another subtype.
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
