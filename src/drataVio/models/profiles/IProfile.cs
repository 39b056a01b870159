namespace drataVio.models.profiles {
	/**
	 * Общий интерфейс для визитора, отсюда можно наследовать другие типы профилей
	 * или все типы профилей расширить этим интерфейсом
	 */
	public interface IProfile {
		string name { get; set; }
		string image { get; set; }

		/// <summary>
		/// Visitor dispatch: each profile type calls the matching IProfileView.Visit overload.
		/// </summary>
		void Accept(IProfileView view);
	}
}
