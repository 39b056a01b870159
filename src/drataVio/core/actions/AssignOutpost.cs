/*
 * Sends a ware type and outpost ID; neither is checked locally.
 */
using drataVio.models;

namespace drataVio.core.actions {
public sealed class AssignOutpost : AbstractUserAction<DefaultResult> {

	public AssignOutpost(ActionButton button, string wareType, int outpostID) : base("assignOutpost", button) {
		AddField("wareType", wareType);
		AddField("outpostID", outpostID);
	}
}
}
