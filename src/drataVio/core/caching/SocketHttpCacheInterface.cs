namespace drataVio.core.caching {
	/// <summary>
	/// Cache entries are keyed by GetIdentifier, so two requests sharing an identifier share one
	/// entry.
	/// </summary>
	public interface SocketHttpCacheInterface {
		//Возвращает кэш для соответствующей реализации SocketHttpCacheable
		//если нет, то возвращает null
		SocketHttpCacheEntity TryGetCacheEntity(SocketHttpCacheable cacheable);

		//Позволяет поместить кэш для реализации аброката SocketHttpCacheable
		void Store(SocketHttpCacheable cacheable, SocketConnection.HttpSocketResponse response,
			string serializedResponse = null);
	}
}
