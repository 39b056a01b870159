using System;

namespace drataVio.core.actions
{
	public class GetNews : AbstractAction<GetNews.Result>
	{
		/** A single news entry of the news result */
		public sealed class News
		{
			public string title;
			public string message;
			public DateTime? dt;

			/// <summary>
			/// Empty only when all three fields are missing.
			/// </summary>
			public bool IsEmpty() { return title == null && message == null && !dt.HasValue; }
		}

		/** The result of a news request */
		public sealed class Result : AResult
		{
			public News news;
		}

		public GetNews() : base("getNews", HttpMethod.Get) { }
	}
}
