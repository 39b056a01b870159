/*
 * Sends a createGroup request with the name, tag, profile text and image as four fields, in that
 * order.
 */
namespace drataVio.core.actions
{
	public sealed class CreateGroup : AbstractUserAction<DefaultResult>
	{
		public CreateGroup(ActionButton button, string name, string tag, string profileText, string image) : base("createGroup", button)
		{
			AddField("name", name);
			AddField("tag", tag);
			AddField("profileText", profileText);
			AddField("image", image);
		}
	}
}
