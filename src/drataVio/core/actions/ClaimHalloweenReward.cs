/*
 * Claims the Halloween reward for the given token type, which is sent as tokenType.
 */
namespace drataVio.core.actions
{
	public sealed class ClaimHalloweenReward : AbstractUserAction<DefaultResult>
	{
		public ClaimHalloweenReward(ActionButton button, string tokenType) : base("claimHalloweenReward", button)
		{
			AddField("tokenType", tokenType);
		}
	}
}
