/*
 * Fetches a group's profile by group ID via GET, returned as a GroupProfileModel.
 */
using prefabs;

namespace drataVio.core.actions
{
	// Action used to get a group
	public sealed class GetGroup : AbstractAction<GetGroup.Result>
	{
		public class Result : AResult
		{
			public GroupProfileModel group;
		}

		public GetGroup(int groupID) : base("getGroup", HttpMethod.Get)
		{
			AddField("groupID", groupID);
		}
	}
}
