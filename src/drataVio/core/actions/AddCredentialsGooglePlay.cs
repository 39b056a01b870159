/*
 * Links a Google Play account with a player ID and server auth code. The reply has the same shape
 * as the Game Center one: status, achievements and rankings.
 */
using System.Collections.Generic;

namespace drataVio.core.actions {
using models;

public class AddCredentialsGooglePlay : AbstractAction<AddCredentialsGooglePlay.Result> {

	public sealed class Result : AResult {
		public string accountStatus;
		public PlayPlatformHelper.PlayPlatformAchievement[] achievements;
		public Dictionary<string, long> rankings;
	}
	
	public AddCredentialsGooglePlay(string playerID, string serverAuthCode) : base("addCredentialsGooglePlay") {
		AddField("playerID", playerID);
		AddField("serverAuthCode", serverAuthCode);
	}
}
}
