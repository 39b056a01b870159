/*
 * Sends request actions over the socket connection and routes each reply to the action's
 * callbacks. Unless the action is "initApp", an offline device or closed socket triggers a
 * reconnect and queues a retry. A single coroutine polls each frame until both are up, then runs
 * the queued retries. Replies with an HTTP status outside 200–399 go to OnHttpError. Other replies
 * update the app's server time delta when timing stamps are present, are deserialized into
 * Response<T> and are dispatched by the response status code. Deserialization failures, exceptions
 * from OnSuccess and exceptions while sending are reported through a ReportClientError action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using drataVio.core;
using drataVio.core.actions;

namespace drataVio {
    public class Request : MonoBehaviour { 

        /// <summary>
        /// Read once during type initialization from the GAME_SERVER_URL environment variable, with
        /// a fixed fallback when it is unset.
        /// </summary>
        public static readonly Uri BASE_URL = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://app.example");
        public static readonly Uri PAYMENT_BASE_URL = new Uri("https://pay.example");
        public static readonly TimeSpan REQUEST_SLOW = TimeSpan.FromSeconds(2);
        public static readonly TimeSpan REQUEST_TIMEOUT = TimeSpan.FromSeconds(30);

        delegate void WaitForNetworkDelegate();

        private List<WaitForNetworkDelegate> _networkActionQueue = new List<WaitForNetworkDelegate>();

        /// <summary>
        /// Yields one frame per check and then runs the queued actions in the order they were
        /// added.
        /// </summary>
        IEnumerator WaitForNetworkAndSocket() {
          while (Application.internetReachability == NetworkReachability.NotReachable || !SocketConnection.IsConnected()) {
            yield return null;
          }
          foreach (var action in _networkActionQueue) {
            action();
          }
          _networkActionQueue.Clear();
        }
        /// <summary>
        /// The coroutine starts only when the queue goes from empty to one entry, so a single
        /// waiter serves all entries added before it runs.
        /// </summary>
        void AddActionToWaitForNetworkAndSocketQueue(WaitForNetworkDelegate callback) {
          _networkActionQueue.Add(callback);
          if (_networkActionQueue.Count == 1) {
            StartCoroutine(WaitForNetworkAndSocket());
          }
        }

        public void SendSocketRequest<T>(RequestAction<T> action) where T : AResult {
          if (action.GetName() != "initApp") {
            if (Application.internetReachability == NetworkReachability.NotReachable || !SocketConnection.IsConnected()) {
              // reconnect socket & fire it later when socket is open
              SocketConnection.Reconnect();
              // The retry re-enters this method, so the connectivity check runs again at that
              // point.
              AddActionToWaitForNetworkAndSocketQueue(() => SendSocketRequest<T>(action) );
              return;
            }
          }
          try {
            // Taken before sending so that the full client round trip can be measured.
            var clientOut = DateTime.UtcNow;
            SocketConnection.SendHttpRequest(action, httpSocketResponse => {
              if (httpSocketResponse.statusCode < 200 || httpSocketResponse.statusCode >= 400) {
                action.OnHttpError(httpSocketResponse);
                return;
              }
              var clientIn = DateTime.UtcNow;
              var serverIn = httpSocketResponse.GetServerIn();
              var serverOut = httpSocketResponse.GetServerOut();
              if (serverIn != null && serverOut != null) {
                // ( (Client-In minus Client-Out) minus (Server-Out minus Server-In) ) divided by 2
                var diffMs = ((clientIn - clientOut) - (serverOut.Value - serverIn.Value)).TotalMilliseconds * .5;
                App.serverTimeDelta = serverOut.Value.AddMilliseconds(diffMs) - clientIn;
              }
              var rawResponseJson = httpSocketResponse.GetDecompressedResponse();
              Response<T> response = null;
              try {
                // Nulls and unknown members are ignored, and embedded type names are resolved
                // through the action's own binder.
                var settings = new JsonSerializerSettings() {
                  NullValueHandling = NullValueHandling.Ignore,
                  MissingMemberHandling = MissingMemberHandling.Ignore,
                  TypeNameHandling = TypeNameHandling.Auto,
                  Binder = action.GetBinder()
                };
                response = JsonConvert.DeserializeObject<Response<T>>(rawResponseJson, settings);
                // A null result is routed to the same JSON error path as a parse failure.
                if (response == null) {
                  throw new InvalidOperationException("response is null after deserialize");
                }
              } catch(Exception e) {
                action.OnJsonError(e);
                ReportClientError("Action.OnJsonError", e, action, rawResponseJson);
                return;
              }
              switch(response.statusCode) {
                case Response.StatusCode.OK:
                  try {
                    // Exceptions thrown by OnSuccess are reported and swallowed, so the callback
                    // still completes.
                    action.OnSuccess(response);
                  } catch(Exception ex) {
                    ReportClientError("Action.OnSuccess", ex, action, rawResponseJson);
                  }
                  break;
                case Response.StatusCode.ERROR:
                  action.OnError(response);
                  break;
                // Blocked and update statuses bypass the action's callbacks and show app-wide
                // screens instead.
                case Response.StatusCode.ERROR_BLOCKED:
                  App.instance.ShowBlockedScreen();
                  break;
                case Response.StatusCode.ERROR_UPDATE:
                  App.instance.ShowUpdateScreen();
                  break;
                case Response.StatusCode.ERROR_FEEDBACK:
                  action.OnError(response);
                  break;
                default:
                  // An unlisted status code throws from inside the response callback.
                  throw new InvalidOperationException("status code not supported = " + response.statusCode);
              }
            });
          } catch(Exception e) {
            // Catches exceptions raised while issuing the send call.
            ReportClientError("SendRequest", e, action);
          }
        }

        /// <summary>
        /// Joins the action's fields as space-separated key=value pairs and sends them with the
        /// error, message and stack trace. It returns without reporting when the action itself is a
        /// reportClientError. Raw data is added only when it is non-empty.
        /// </summary>
        private void ReportClientError<T>(string error, Exception e, RequestAction<T> action, string rawJson = "") where T : AResult {
          var dict = new Dictionary<string, string>();
          var sb = new StringBuilder();
          foreach (var data in action.GetFields()) {
            if (data.Key == "action" && data.Value == "reportClientError") {
              // avoid feedback cycle
              return;
            }
            sb.Append(data.Key).Append("=").Append(data.Value).Append(" ");
          }
          dict.Add("error", error);
          dict.Add("message", e.Message);
          dict.Add("trace", e.StackTrace);
          dict.Add("parameter", sb.ToString());
          if (!string.IsNullOrEmpty(rawJson)) {
            dict.Add("raw data", rawJson);
          }
          new ReportClientError(dict).Run();
        }
    }
}
