/*
 * Connects Unity IAP to the game's payment models and server payment actions. Setup is chained:
 * the first Constants change registers every payment item with the store and starts
 * initialization, OnInitialized keeps the controller, and later Payment changes build the product
 * list. ProcessPurchase hands each receipt to the server action for its store and leaves the
 * transaction pending until that action calls back. GetProducts and PurchaseProduct wait on
 * _products and _controller through coroutines that poll every frame.
 */
using RSG;
using UnityEngine;
using System.Collections;
using System.Linq;
using drataVio;
using drataVio.models;
using UnityEngine.Purchasing;
using Newtonsoft.Json;
using System.Collections.Generic;
using drataVio.core.actions;
using drataVio.models.payment;
using scene;
using System;

namespace evbetia.core.payment
{
	public class UnityPaymentController : IPaymentController, IStoreListener
	{
		/// <summary>
		/// Null until OnInitialized runs; FullfillControllerPromise waits on it, and
		/// OnPaymentChanged dereferences it.
		/// </summary>
		private IStoreController _controller;

		// cannot use the native model, cause its
		// filled too late from the server
		private List<ISealPaymentProductModel> _products;
		/// <summary>
		/// Prefix for store IDs: product "x" maps to "com.seal.red.x" on GooglePlay, AmazonApps and
		/// AppleAppStore, and to "com.seal.redMac.x" on MacAppStore.
		/// </summary>
		private const string COMMON_BUNDLE_ID = "com.seal.red";
		private const string MAC_BUNDLE_ID = "com.seal.redMac";

		public UnityPaymentController()
		{
			// Store setup needs the payment item list from Constants, so it waits for the first
			// Constants change.
			ChangeEventSource<Constants>.Changed += this.OnConstantChanged;
		}

		private void OnConstantChanged()
		{
			// Unsubscribing first makes this run once; a later Constants change does not
			// initialize the store again.
			ChangeEventSource<Constants>.Changed -= this.OnConstantChanged;
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			foreach (drataVio.models.Constants.PaymentItem item in Models.con.paymentItems)
			{
				builder.AddProduct(item.productID, ProductType.Consumable, new IDs
				{
					{ COMMON_BUNDLE_ID + "." + item.productID, GooglePlay.Name, AmazonApps.Name, AppleAppStore.Name },
					{ MAC_BUNDLE_ID + "." + item.productID, MacAppStore.Name }
				});
			}

			UnityPurchasing.Initialize(this, builder);

			// Subscribed here rather than in OnInitialized, so that _products still gets a value
			// if store initialization never succeeds.
			ChangeEventSource<Payment>.Changed += this.SetupCollectionProductFallback;
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			_controller = controller;

			App.instance.SetupCulture(true);

			//not really used cause events are processed within ProcessPurchase(), but nice to have
			ChangeEventSource<Payment>.Changed += this.OnPaymentChanged;
		}

		private void OnPaymentChanged ()
		{
			// Rebuilds the list on each Payment change; a payment product whose ID has no matching
			// store product definition is left out of what GetProducts returns.
			var products = _controller.products.all;
			_products = new List<ISealPaymentProductModel>(Models.payment.products.Length);
			foreach (PaymentProductModel paymentProduct in Models.payment.products)
			{
				var product = products.FirstOrDefault (p => p.definition.id.Equals (paymentProduct.productID));
				if (product != null)
					_products.Add (new UnityPaymentProduct (product, paymentProduct));
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogError(error.ToString());

			var extras = new Dictionary<string, string>();

			extras.Add ("UnityPurchasingFailed", error.ToString ());
			// Tests write access to persistentDataPath by opening a file for writing; an exception
			// adds its message to the report and does not stop it.
			bool readWriteAccess;
			try {
				using (System.IO.File.OpenWrite( 
					System.IO.Path.Combine( Application.persistentDataPath, "readWriteTest" ) 
				)) { }
				readWriteAccess = true;
			}
			catch (Exception e) {
				readWriteAccess = false;
				extras.Add ("IOException", e.Message);
			}
			extras.Add ("PersistentDataPath", Application.persistentDataPath);
			extras.Add ("ReadWriteAccess", readWriteAccess ? "true" : "false" );

			// _controller is not set on this path, so pending GetController promises keep waiting.
			new ReportClientError (extras).Run ();
		}

		private void SetupCollectionProductFallback ()
		{
			ChangeEventSource<Payment>.Changed -= this.SetupCollectionProductFallback;

			// A list that already exists is kept; otherwise only bought collection products are
			// offered, each with a null store Product and therefore empty price text, until
			// OnPaymentChanged replaces the list.
			if (_products != null)
				return;

			PaymentProductModel[] collectionProducts = Models.payment.products.Where (p => 
				p is PaymentProductCollectionModel && 
				(p as PaymentProductCollectionModel).IsBought()
			).ToArray ();

			_products = new List<ISealPaymentProductModel> (collectionProducts.Length);
			foreach (PaymentProductModel paymentProduct in collectionProducts)
				_products.Add (new UnityPaymentProduct (null, paymentProduct));
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			// Without a receipt there is nothing to verify, so the purchase completes with no
			// server call.
			if (!e.purchasedProduct.hasReceipt) return PurchaseProcessingResult.Complete;

			PurchaseReceipt purchaseReceipt = JsonConvert.DeserializeObject<PurchaseReceipt>(e.purchasedProduct.receipt);

			// Each store's payload is reshaped into what its server action expects. A store not
			// listed here gets no server call. The transaction stays pending until the server has
			// accepted the receipt; ConfirmPendingPurchase completes it.
			switch (purchaseReceipt.Store)
			{
				case MacAppStore.Name:
				case AppleAppStore.Name:
					new PayApplePayment(purchaseReceipt.Payload)
						.Run(a => _controller.ConfirmPendingPurchase(e.purchasedProduct));
					break;
				case GooglePlay.Name:
					// This store's payload is itself JSON holding json and signature, which are
					// passed to the server action as separate arguments.
					var payload = JsonConvert.DeserializeObject<GooglePlayReceipt>(purchaseReceipt.Payload);
					new PayGooglePayment(payload.json, payload.signature)
						.Run(a => _controller.ConfirmPendingPurchase(e.purchasedProduct));
					break;
				case AmazonApps.Name:
					AmazonReceipt amazonPayment = JsonConvert.DeserializeObject<AmazonReceipt>(purchaseReceipt.Payload);
					new PayAmazonPayment(amazonPayment.userId, amazonPayment.receiptId)
						.Run(a => _controller.ConfirmPendingPurchase(e.purchasedProduct));
					break;
				default:
					return PurchaseProcessingResult.Complete;
			}

			// Reached only for the listed stores; the Run callbacks above confirm the purchase
			// later.
			return PurchaseProcessingResult.Pending;
		}
		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			Debug.LogError("couldn't purchase because of '" + p + "'");
		}

		public void PurchaseProduct(string productId)
		{
			// Waits until the store controller exists, so a call made before initialization runs
			// once OnInitialized has stored it.
			GetController().Done(controller =>
			{
				// d carries the active offer's offerID, e.g. 7, or 0 when no offer is active; t is
				// the server time as text.
				var bundles = Models.payment.HasActiveOffer ()
					? Models.payment.offer.offerID
						: 0;
					string jsonPayload = JsonConvert.SerializeObject (new {
						d = bundles,
						t = App.ServerNow.ToString()
					});
					controller.InitiatePurchase (productId, jsonPayload);
			});
		}

		public RSG.IPromise<ISealPaymentProductModel[]> GetProducts()
		{
			var promise = new Promise<ISealPaymentProductModel[]>();
			GameController.instance.StartCoroutine(this.FullfillProductsPromise(promise));
			return promise;
		}

		private IEnumerator FullfillProductsPromise(IPendingPromise<ISealPaymentProductModel[]> promise)
		{
			// Polls once per frame; the promise resolves only after OnPaymentChanged or
			// SetupCollectionProductFallback has set _products, and receives an array copy of the
			// list.
			while (_products == null)
				yield return null;
			promise.Resolve(_products.ToArray());
		}

		private IPromise<IStoreController> GetController()
		{
			var promise = new Promise<IStoreController>();
			GameController.instance.StartCoroutine(this.FullfillControllerPromise(promise));
			return promise;
		}

		private IEnumerator FullfillControllerPromise(IPendingPromise<IStoreController> promise)
		{
			while (_controller == null)
				yield return null;
			promise.Resolve(_controller);
		}

		/// <summary>
		/// Pairs a store Product with the payment model; fallback collection entries have a null
		/// Product and return an empty localized price.
		/// </summary>
		public sealed class UnityPaymentProduct : ISealPaymentProductModel
		{
			private readonly Product _product;
			private readonly PaymentProductModel _paymentProduct;

			public UnityPaymentProduct(Product product, PaymentProductModel paymentProduct)
			{
				this._product = product;
				this._paymentProduct = paymentProduct;
			}

			string ISealPaymentProductModel.GetProductID()
			{
				return this._paymentProduct.productID;
			}

			string ISealPaymentProductModel.GetLocalizedPrice()
			{
				return this._product == null
					? string.Empty
					: this._product.metadata.localizedPriceString;
			}

			public string GetIconID()
			{
				return this._paymentProduct.iconID;
			}

			public int GetCoins()
			{
				return this._paymentProduct.coins;
			}

			public int GetBonus()
			{
				return this._paymentProduct.bonus;
			}

			public PaymentLabelType GetPaymentLabelType()
			{
				return this._paymentProduct.label;
			}

			public DateTime? GetExpire()
			{
				return this._paymentProduct.dtExpire;
			}

			public bool IsBagProduct()
			{
				return _paymentProduct is PaymentProductWithBagsModel;
			}

			public PaymentProductWithBagsModel GetBagProduct()
			{
				return _paymentProduct as PaymentProductWithBagsModel;
			}

			public bool IsCollectionProduct()
			{
				return _paymentProduct is PaymentProductCollectionModel;
			}

			public PaymentProductCollectionModel GetCollectionProduct()
			{
				return _paymentProduct as PaymentProductCollectionModel;
			}
		}

		private sealed class PurchaseReceipt
		{
			public readonly string Store;
			public readonly string TransactionID;
			public readonly string Payload;

			/// <summary>
			/// Lets Newtonsoft fill the readonly fields by matching constructor parameter names to
			/// the receipt's JSON keys.
			/// </summary>
			[JsonConstructor]
			public PurchaseReceipt(string Store, string TransactionID, string Payload)
			{
				this.Store = Store;
				this.TransactionID = TransactionID;
				this.Payload = Payload;
			}
		}
	}
}
