using System;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using RSG;

namespace drataVio.core {
	/// <summary>
	/// Facebook sign-in for linking the account and for canvas payments. Requests made before the
	/// SDK finished its init wait for it.
	/// </summary>
	public sealed class FacebookController {
		private static readonly string[] READ_PERMISSIONS = { "public_profile", "email", "user_friends" };

		private readonly Promise _ready = new Promise();

		public FacebookController() {
			FB.Init(OnInit);
		}

		private void OnInit() {
			FB.ActivateApp();
			_ready.Resolve();
		}

		/// <summary>
		/// Counts the return to the app as an app start for Facebook.
		/// </summary>
		public void OnResume() {
			if (FB.IsInitialized) {
				FB.ActivateApp();
			}
		}

		/// <summary>
		/// The token of the signed-in user, signing in first if needed; rejected when the login
		/// fails or is cancelled.
		/// </summary>
		public IPromise<string> GetAccessToken() {
			var promise = new Promise<string>();
			_ready.Then(() => {
				if (FB.IsLoggedIn) {
					promise.Resolve(AccessToken.CurrentAccessToken.TokenString);
					return;
				}
				FB.LogInWithReadPermissions(READ_PERMISSIONS, result => {
					if (result.Cancelled || !string.IsNullOrEmpty(result.Error) || result.AccessToken == null) {
						promise.Reject(new InvalidOperationException(result.Error ?? "facebook login cancelled"));
					} else {
						promise.Resolve(result.AccessToken.TokenString);
					}
				});
			}).Done();
			return promise;
		}

		/// <summary>
		/// The user's payment currency, asked from the Graph API.
		/// </summary>
		public IPromise<Currency> GetCurrency() {
			var promise = new Promise<Currency>();
			GetAccessToken().Done(_ => FB.API("/me?fields=currency", Facebook.Unity.HttpMethod.GET, result => {
				if (!string.IsNullOrEmpty(result.Error)) {
					promise.Reject(new InvalidOperationException(result.Error));
				} else {
					promise.Resolve(JObject.Parse(result.RawResult)["currency"].ToObject<Currency>());
				}
			}), promise.Reject);
			return promise;
		}

		public sealed class Currency {
			public string user_currency;
		}
	}
}
