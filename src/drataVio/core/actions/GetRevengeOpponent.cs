/*
 * Fetches via GET the revenge data for a given battle ID, returned as a Revenge model.
 */
using Assets.scripts.models;

namespace drataVio.core.actions
{
	public class GetRevengeOpponent : AbstractAction<GetRevengeOpponent.Result>
	{
		public sealed class Result : AResult
		{
			public Revenge revenge;
		}

		public GetRevengeOpponent(int battleID) : base("getRevengeOpponent", HttpMethod.Get)
		{
			AddField("battleID", battleID);
		}
	}
}
