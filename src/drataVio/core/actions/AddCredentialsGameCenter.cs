/*
 * Links a Game Center identity by sending the player ID, public key URL, signature, salt and
 * timestamp unchanged. The reply carries the account status, platform achievements and a table of
 * rankings with long values keyed by string.
 */
using System.Collections.Generic;

namespace drataVio.core.actions {
using models;

public class AddCredentialsGameCenter : AbstractAction<AddCredentialsGameCenter.Result> {

	public sealed class Result : AResult {
		public string accountStatus;
		public PlayPlatformHelper.PlayPlatformAchievement[] achievements;
		public Dictionary<string, long> rankings;
	}
	
	public AddCredentialsGameCenter(string playerID, string publicKeyUrl, string signatureBase64, string saltBase64, string timestamp) : base("addCredentialsGameCenter") {
		AddField("playerID", playerID);
		AddField("publicKeyUrl", publicKeyUrl);
		AddField("signatureBase64", signatureBase64);
		AddField("saltBase64", saltBase64);
		AddField("timestamp", timestamp);
	}
}
}
