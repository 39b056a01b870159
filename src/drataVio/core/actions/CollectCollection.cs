namespace drataVio.core.actions
{
	// Action used to collect a Collection mission
	public sealed class CollectCollection : AbstractUserAction<DefaultResult>
	{
		public CollectCollection(ActionButton button, string productID) : base("collectCollection", button)
		{
			// The product id names which collection gets collected.
			AddField("productID", productID);
		}
	}
}
