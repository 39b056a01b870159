using drataVio.models.payment;
using System;

namespace evbetia.core.payment {
	/// <summary>
	/// Предоставляет интерфейс для работы с информацией о покупаемом продукте
	/// </summary>
	public interface ISealPaymentProductModel {
		string GetProductID();

		string GetLocalizedPrice();

		string GetIconID();

		int GetCoins();

		int GetBonus();

		/// <summary>
		/// The label decides the badge shown on the offer; None means no badge.
		/// </summary>
		PaymentLabelType GetPaymentLabelType();

		/// <summary>
		/// Null means the product has no expiry; a value is a point in time after which the offer
		/// ends.
		/// </summary>
		DateTime? GetExpire();

		/// <summary>
		/// Defines whether this product instance is product with several bags or not
		/// </summary>
		/// <returns>value</returns>
		bool IsBagProduct();

		/// <summary>
		/// Returns bag product instance if IsBagProduct return true.
		/// </summary>
		/// <returns>PaymentProductWithBagsModel if IsBagProduct return true, otherwise - null</returns>
		PaymentProductWithBagsModel GetBagProduct();

		/// <summary>
		/// Defines whether this product instance is collection product or not
		/// </summary>
		/// <returns>value</returns>
		bool IsCollectionProduct();

		/// <summary>
		/// Returns collection product instance if IsCollectionProduct return true.
		/// </summary>
		/// <returns>PaymentProductCollectionModel if IsCollectionProduct return true, otherwise - null</returns>
		PaymentProductCollectionModel GetCollectionProduct();
	}
}
