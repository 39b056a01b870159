/*
 * Fetches the current duel via GET; ChangeDuelOpponent and its token variant reuse this Result
 * type.
 */
using drataVio.models;

namespace drataVio.core.actions
{
	public sealed class GetDuelOpponent : AbstractUserAction<GetDuelOpponent.Result>
	{
		public sealed class Result : AResult
		{
			public Duel duel;
		}

		public GetDuelOpponent(ActionButton button) : base("getDuelOpponent", button, HttpMethod.Get) { }
	}
}
