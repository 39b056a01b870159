/*
 * Fetches via GET a URL, which is returned in the result's url field.
 */
namespace drataVio.core.actions
{
	internal class GetPay3Url : AbstractAction<GetPay3Url.Result>
	{
		public sealed class Result : AResult
		{
			public string url;
		}

		public GetPay3Url() : base("getPay3Url", HttpMethod.Get) { }
	}
}
