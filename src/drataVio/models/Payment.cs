/*
 * Holds the payment products and the current offer. An offer counts as active whenever its percent
 * is nonzero; its end time is not checked.
 */
using System;

namespace drataVio.models {
	public sealed class Payment: ChangeEventSource<Payment> {
		public drataVio.models.payment.PaymentProductModel[] products;
		public Offer offer = new Offer();

		public class Offer {
			public int offerID;
			public int percent;
			public int maxBonus;
			public string type = String.Empty;
			public DateTime dtEnd = DateTime.MinValue;

			public bool IsEmpty() {
				return percent == 0;
			}
		}

		override public Models.Types type {
			get {
				return Models.Types.payment;
			}
		}

		public bool HasActiveOffer() {
			return !offer.IsEmpty();
		}
	}
}
