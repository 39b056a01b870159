namespace drataVio.core {
	/// <summary>
	/// Base of every action's result, the "result" object of a response, built by Json.NET.
	/// </summary>
	public abstract class AResult {
	}
}
