using drataVio.models.profiles;
using System;

namespace drataVio.core.actions
{
	public class GetNewsData : AbstractAction<GetNewsData.Result>
	{
		/** A single news entry of the news result */
		public sealed class News
		{
			public string title;
			public string message;
			public DateTime? dt;

			/// <summary>
			/// Empty only when title, message and date are all missing.
			/// </summary>
			public bool IsEmpty() { return title == null && message == null && !dt.HasValue; }
		}

		/** A stripped down version of a GroupWar */
		public sealed class GroupWarStripped
		{
			public DateTime dtEnd;
			public int duration;
			public string winner;
			public string loser;
		}

		/** The result of a newsData request */
		public sealed class Result : AResult
		{
			public News news;
			public UserProfile[] hofUsers;
			public GroupWarStripped groupWar;
		}

		public GetNewsData() : base("getNewsData", HttpMethod.Get) { }
	}
}
