/*
 * Sends a Google Play player ID and auth code, reusing AddCredentialsGooglePlay.Result.
 */
namespace drataVio.core.actions {
using models;

public class AddDeviceWithGooglePlay : AbstractAction<AddCredentialsGooglePlay.Result> {
	
	public AddDeviceWithGooglePlay(string playerID, string serverAuthCode) : base("addDeviceWithGooglePlay") {
		AddField("playerID", playerID);
		AddField("serverAuthCode", serverAuthCode);
	}

}
}
