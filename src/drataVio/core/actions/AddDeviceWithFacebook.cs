/*
 * Sends a Facebook token under the addDeviceWithFacebook action; the reply is a default result.
 */
namespace drataVio.core.actions {
using models;

public class AddDeviceWithFacebook : AbstractAction<DefaultResult> {
	public AddDeviceWithFacebook(string facebookToken) : base("addDeviceWithFacebook") {
		AddField("facebookToken", facebookToken);
	}
}
}
