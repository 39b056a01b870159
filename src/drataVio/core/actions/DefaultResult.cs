namespace drataVio.core.actions {
	/// <summary>
	/// Result of the actions whose response carries nothing beyond models and events.
	/// </summary>
	public sealed class DefaultResult : AResult {
	}
}
