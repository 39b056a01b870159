namespace drataVio.models.payment {
	//Определяет метку для продукта
	public enum PaymentLabelType {
		/// <summary>
		/// None means the product carries no label.
		/// </summary>
		None,
		//Выгоднее
		Best,
		//Горяяй
		Hot,
		//Популярный
		Famous,
		//Сборка
		Collection,
		// Истекает
		Expire
	}
}
