/*
 * Sends the same five Game Center verification fields as AddCredentialsGameCenter under a
 * different action, and reuses that class's Result type.
 */
namespace drataVio.core.actions {
using models;

public class AddDeviceWithGameCenter : AbstractAction<AddCredentialsGameCenter.Result> {
	
	public AddDeviceWithGameCenter(string playerID, string publicKeyUrl, string signatureBase64, string saltBase64, string timestamp) : base("addDeviceWithGameCenter") {
		AddField("playerID", playerID);
		AddField("publicKeyUrl", publicKeyUrl);
		AddField("signatureBase64", signatureBase64);
		AddField("saltBase64", saltBase64);
		AddField("timestamp", timestamp);
	}

}
}
