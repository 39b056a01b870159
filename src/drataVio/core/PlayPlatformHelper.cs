/*
 * Signs the player in to a social platform, links that identity to the game's server account, and
 * then posts the achievements and leaderboard scores the server returns. GetPlayPlatform creates
 * one shared GooglePlay object on first use. Connect authenticates through Unity's Social API, and
 * a successful sign-in calls LinkAccount. LinkAccount runs a server action and branches on its
 * accountStatus. All server and platform results arrive through callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using drataVio.core.actions;


namespace drataVio.core {
	public static class PlayPlatformHelper {

		/// <summary>
		/// Stays null until the first GetPlayPlatform call and is reused after that.
		/// </summary>
		private static PlayPlatform instance = null;

		public static PlayPlatform GetPlayPlatform() {
			if(instance == null) instance = new GooglePlay();

			return instance;
		}

		public static void Connect() {
			PlayPlatform platform = GetPlayPlatform();
			// Returns early when the local user is already authenticated, so a repeat call does
			// not start another sign-in.
			if(platform == null || platform.IsConnected()) return;

			platform.Connect();
		}

		/*
		 *
		 * Inner Classes
		 *
		 */

		public abstract class PlayPlatform {

			public virtual bool IsConnected() {
				return Social.localUser.authenticated;
			}

			public abstract void Connect();


			/// <summary>
			/// Reports each achievement's progress through Unity's Social API one at a time. The
			/// completion callback ignores the success flag, so a failed report is neither retried
			/// nor surfaced.
			/// </summary>
			public virtual void ReportAchievements(PlayPlatformAchievement[] achievements) {
				foreach (PlayPlatformAchievement achievement in achievements) {
					var socialAchievement = achievement.ToSocialAchievement();
					socialAchievement.ReportProgress((success) => { });
				}
			}

			/// <summary>
			/// Each key is used as the leaderboard ID and each value as the score to post. The
			/// results are ignored here as well.
			/// </summary>
			public virtual void ReportRankings(Dictionary<string, long> rankings) {
				foreach (KeyValuePair<string, long> item in rankings) {
					Social.ReportScore(item.Value, item.Key, (success) => { });
				}			
			}

			public abstract void LinkAccount();
		}

		/// <summary>
		/// Holds an achievement as the server sends it. ToSocialAchievement copies its ID and
		/// progress into a new IAchievement created by the active social platform.
		/// </summary>
		public class PlayPlatformAchievement {
			public string id;
			public double percentCompleted;

			public UnityEngine.SocialPlatforms.IAchievement ToSocialAchievement() {
				var achievement = Social.CreateAchievement();
				achievement.id = id;
				achievement.percentCompleted = percentCompleted;
				return achievement;
			}
		}




		/// <summary>
		/// Links the account with a signed identity proof instead of an auth code, and reports
		/// achievements through SealGameCenter instead of the Social API.
		/// </summary>
		private class GameCenter : PlayPlatform {

			/// <summary>
			/// Set on the first successful authentication, so LinkAccount runs only once per
			/// instance even if the auth callback fires again.
			/// </summary>
			private bool _isConnected = false;

			public GameCenter() {
				Social.Active = new UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform();
			}

			public override void Connect() {
				Social.localUser.Authenticate(OnAuthFinished);
			}

			private void OnAuthFinished(bool success) {
				if(success && !_isConnected) {
					_isConnected = true;
					LinkAccount();
				}
			}

			public override void LinkAccount() {
				// The callback receives the key URL, signature, salt and timestamp, and forwards
				// all of them to the server together with the player ID.
				SealGameCenter.GetIdentityVerificationSignature(OnPlayerSignatureRetrieveResult);
			}

			private void OnPlayerSignatureRetrieveResult(string publicKeyUrl, string signature, string salt, string timestamp) {
				new AddCredentialsGameCenter(Social.localUser.id, publicKeyUrl, signature, salt, timestamp)
					.Run((AddCredentialsGameCenter.Result result) => { 
						// "otherAccount" ends the flow without reporting anything.
						if(result.accountStatus == "otherAccount") return;

						if(result.achievements != null) ReportAchievements(result.achievements);
						if(result.rankings != null) ReportRankings(result.rankings);

						// On "migration" the current results are reported first. The dialog's
						// callback then sends the same signature data with AddDeviceWithGameCenter
						// and reports whatever that second result contains.
						if(result.accountStatus == "migration") {
							Dialog.YesNo(models.Models.i18n.Get("gameCenterMigrationTitle"), models.Models.i18n.Get("gameCenterMigrationText"), () => {
								new AddDeviceWithGameCenter(Social.localUser.id, publicKeyUrl, signature, salt, timestamp)
									.Run((AddCredentialsGameCenter.Result result2) => { 
										if(result2.achievements != null) ReportAchievements(result2.achievements);
										if(result2.rankings != null) ReportRankings(result2.rankings);
									});
							}, null, null);
						}
					});
			}

			public override void ReportAchievements(PlayPlatformAchievement[] achievements) {
				foreach (PlayPlatformAchievement achievement in achievements) {
					SealGameCenter.ReportAchievement(achievement.id, (float) achievement.percentCompleted, true);
				}			
			}
		}




		/// <summary>
		/// The player ID is checked first, and a server auth code is requested only when the server
		/// has to register or migrate the account.
		/// </summary>
		private class GooglePlay : PlayPlatform {

			public GooglePlay() {
				PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder()
					 .RequestServerAuthCode(false)
					 .Build();

				PlayGamesPlatform.InitializeInstance(configuration);
				PlayGamesPlatform.Activate();
			}

			public override void Connect() {
				Social.localUser.Authenticate(OnUserAuthenticate);
			}

			private void OnUserAuthenticate(bool success) {
				if(success) {
					LinkAccount();
				}

			}

			public override void LinkAccount() {
				new CheckGooglePlayConnection(Social.localUser.id)
					.Run((AddCredentialsGooglePlay.Result result) => { 
						// Both statuses need a server auth code, and the flow stops silently if
						// none is available. Otherwise "notregistered" goes to RegisterAccount and
						// "migration" goes to MigrateAccount.
						if(result.accountStatus == "migration" || result.accountStatus == "notregistered") {
							var serverAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();
							if(string.IsNullOrEmpty(serverAuthCode)) return;
							if(result.accountStatus == "notregistered") RegisterAccount(serverAuthCode);
							else MigrateAccount(serverAuthCode);
							return;
						}

						// Any status not handled above, apart from "otherAccount", reaches the
						// reporting below.
						if(result.accountStatus == "otherAccount") return;

						if(result.achievements != null) ReportAchievements(result.achievements);
						if(result.rankings != null) ReportRankings(result.rankings);
					});
			}

			/// <summary>
			/// If the server answers "migration", a fresh auth code is requested and the migration
			/// dialog follows. Any other status except "otherAccount" leads to reporting the
			/// returned progress.
			/// </summary>
			private void RegisterAccount(string serverAuthCode) {
				new AddCredentialsGooglePlay(Social.localUser.id, serverAuthCode)
					.Run((AddCredentialsGooglePlay.Result result) => { 

						if(result.accountStatus == "otherAccount") return;

						if(result.accountStatus == "migration") {
							var serverAuthCode2 = PlayGamesPlatform.Instance.GetServerAuthCode();
							if(!string.IsNullOrEmpty(serverAuthCode2)) MigrateAccount(serverAuthCode2);
						}
						else {
							if(result.achievements != null) ReportAchievements(result.achievements);
							if(result.rankings != null) ReportRankings(result.rankings);
						}
					});
			}

			/// <summary>
			/// Nothing is sent unless the dialog invokes this callback. The request then attaches
			/// this device to the Google Play account and reports the returned progress.
			/// </summary>
			private void MigrateAccount(string serverAuthCode) {
				Dialog.YesNo(models.Models.i18n.Get("googlePlayMigrationTitle"), models.Models.i18n.Get("googlePlayMigrationText"), () => {
					new AddDeviceWithGooglePlay(Social.localUser.id, serverAuthCode)
						.Run((AddCredentialsGooglePlay.Result result) => { 
							if(result.achievements != null) ReportAchievements(result.achievements);
							if(result.rankings != null) ReportRankings(result.rankings);
						});
				}, null, null);
			}
		}
	}
}
