using System;
using System.Globalization;
using Newtonsoft.Json;

namespace drataVio.core.caching {
	/// <summary>
	/// One cached response, kept as the JSON the server sent. Valid until "expires" (an RFC 1123
	/// date; without it the entry is expired at once); past that, "etag" lets the server answer
	/// 304.
	/// </summary>
	public sealed class SocketHttpCacheEntity {
		public readonly DateTime expires;
		public readonly string etag;

		private readonly string _serializedResponse;

		public SocketHttpCacheEntity(SocketConnection.HttpSocketResponse response, string serializedResponse = null) {
			_serializedResponse = serializedResponse ?? JsonConvert.SerializeObject(response);
			string value;
			if (!response.headers.TryGetValue("expires", out value) || !DateTime.TryParseExact(value, "r",
					CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out expires)) {
				expires = DateTime.MinValue;
			}
			response.headers.TryGetValue("etag", out etag);
		}

		/// <summary>
		/// A new copy each call, so the caller may change it without touching the cache.
		/// </summary>
		public SocketConnection.HttpSocketResponse GetResponse() {
			return JsonConvert.DeserializeObject<SocketConnection.HttpSocketResponse>(_serializedResponse);
		}
	}
}
