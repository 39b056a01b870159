using System.Collections.Generic;

namespace drataVio.core.caching {
	/// <summary>
	/// In-memory response cache of the socket requests. Only cacheables with an identifier are
	/// kept; actions give POST requests an empty one, so only GET responses are cached.
	/// </summary>
	public sealed class SocketHttpCache : SocketHttpCacheInterface {
		private static SocketHttpCache _instance;

		private readonly Dictionary<string, SocketHttpCacheEntity> _entries = new Dictionary<string, SocketHttpCacheEntity>();

		private SocketHttpCache() {
		}

		public static SocketHttpCacheInterface GetCacheService() {
			return _instance ?? (_instance = new SocketHttpCache());
		}

		public SocketHttpCacheEntity TryGetCacheEntity(SocketHttpCacheable cacheable) {
			var id = cacheable.GetIdentifier();
			SocketHttpCacheEntity entity;
			return !string.IsNullOrEmpty(id) && _entries.TryGetValue(id, out entity) ? entity : null;
		}

		public void Store(SocketHttpCacheable cacheable, SocketConnection.HttpSocketResponse response,
			string serializedResponse = null) {
			var id = cacheable.GetIdentifier();
			if (string.IsNullOrEmpty(id)) {
				return;
			}
			_entries[id] = new SocketHttpCacheEntity(response, serializedResponse);
		}
	}
}
