namespace drataVio.core.caching {
	/**
	 * Интерефейс позволяет определить свою стратегию кэша для пар request-response
	 * стратегии предлагаетсья определить самостоятельно, чтобы отвязать core-модуль
	 * от бизнес логики.
	 * 
	 */
	public interface SocketHttpCacheable {
		/**
		 * Возвращает уникальное имя, что-то вроде GetHashHode для кэша 
		 * : new HashHode(uniquename)
		 * 
		 * Кэш будет хранить строку присланую от сервера для запроса
		 * с таим GetIdentifier
		 */
		string GetIdentifier();
	}
}
