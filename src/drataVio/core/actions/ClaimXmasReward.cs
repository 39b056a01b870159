/*
 * Sends a parameterless claimXmasReward request and expects a DefaultResult.
 */
namespace drataVio.core.actions
{
	public sealed class ClaimXmasReward : AbstractUserAction<DefaultResult>
	{
		public ClaimXmasReward(ActionButton button) : base("claimXmasReward", button) { }
	}
}
