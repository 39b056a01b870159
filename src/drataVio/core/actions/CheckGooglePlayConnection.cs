/*
 * Sends a GET checkGooglePlayConnection request carrying the player ID and passing null as the
 * third base argument. The nested Result holds an account status, achievement entries and long
 * ranking values keyed by string.
 */
using System.Collections.Generic;

namespace drataVio.core.actions
{
	public class CheckGooglePlayConnection : AbstractAction<AddCredentialsGooglePlay.Result>
	{
		/** The result with the achievements informations */
		public sealed class Result : AResult
		{
			public string accountStatus;
			public PlayPlatformHelper.PlayPlatformAchievement[] achievements;
			public Dictionary<string, long> rankings;
		}

		public CheckGooglePlayConnection(string playerID) : base("checkGooglePlayConnection", HttpMethod.Get, null)
		{
			AddField("playerID", playerID);
		}
	}
}
