namespace drataVio.core {
	/// <summary>
	/// The enum name is sent as the request's "method"; GET requests carry no model versions and
	/// may be answered from the cache.
	/// </summary>
	public enum HttpMethod {
		Get,
		Post
	}
}
