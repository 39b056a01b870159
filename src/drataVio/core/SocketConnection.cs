/*
 * Carries the app's HTTP-style requests and the server's pushed events over one Socket.IO
 * WebSocket, with a response cache in front. Init creates the shared instance and returns a
 * promise that resolves after InitApp completes on the first connect. Every static method uses
 * that instance, so Init must run first. SendHttpRequest answers from the cache when it can;
 * otherwise it emits "httpRequest" and parks the callback under a request ID. OnHttpResponse
 * matches replies to callbacks by that ID, and OnServerEvents hands pushed events to
 * ServerEventStore.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using BestHTTP;
using BestHTTP.SocketIO;

using drataVio.core.actions;
using drataVio.core.caching;
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.types;

namespace drataVio.core
{
    public class SocketConnection
    {
        /// <summary>
        /// These are raised with the request ID when a request is still open after REQUEST_SLOW,
        /// when it hits REQUEST_TIMEOUT, or when its response arrived in time.
        /// </summary>
        public static event Action<int> OnSlowRequest;
        public static event Action<int> OnTimeoutRequest;
        public static event Action<int> OnEndRequest;

	    /// <summary>
	    /// Raised after every "serverEvents" packet, including one that failed to decode.
	    /// </summary>
	    public static event Action OnEndServerEvent;

        private static SocketConnection _instance;

        private readonly SocketManager _manager;
        /// <summary>
        /// An entry lives from sending until its response arrives or the timeout fires. A response
        /// whose ID has no entry is dropped.
        /// </summary>
        private readonly Dictionary<int, RequestInfo> _waitingRequests = new Dictionary<int, RequestInfo>();

        private readonly JsonSerializerSettings _jsonSettings;
        private readonly SocketHttpCacheInterface _cache;

	    /// <summary>
	    /// Incremented before use, so the first request ID is 1.
	    /// </summary>
	    private int _lastRequestID;

	    private bool _initAppCompleted = false;
	    /// <summary>
	    /// Set by Init and cleared after the first completed InitApp, so later reconnects do not
	    /// resolve it again.
	    /// </summary>
	    private RSG.IPendingPromise _initPromise = null;

	    /// <summary>
	    /// Starts true, so the constructor's initial OnChatGlobalChanged call emits nothing when
	    /// global chat is enabled and emits leaveRoom when it is disabled.
	    /// </summary>
	    private bool _inGlobal = true;

        public SocketConnection(System.Uri baseUrl)
        {
            SocketOptions options = new SocketOptions {
	            ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket
            };

			_manager = new SocketManager(new System.Uri(baseUrl, "socket.io/"), options);
	        // Payloads are left as raw JSON, so the handlers can deserialize them with
	        // _jsonSettings.
	        _manager.Socket.AutoDecodePayload = false;

			// TypeNameHandling.Auto combined with the binder resolves type names in the JSON to
			// concrete classes. This is what allows an IServerEvent[] to be deserialized.
			_jsonSettings = new JsonSerializerSettings {
				NullValueHandling = NullValueHandling.Ignore,
				MissingMemberHandling = MissingMemberHandling.Ignore,
				TypeNameHandling = TypeNameHandling.Auto,
				Binder = new Binder(AbstractAction.DEFAULT_MAPPINGS)
			};

            // Every connect runs InitApp with the new Socket.IO session ID. A disconnect clears
            // _initAppCompleted, so IsConnected returns false until InitApp finishes again.
            _manager.Socket.On(SocketIOEventTypes.Connect, delegate { InitAppWithTokenOnly(_manager.Handshake.Sid); });
			_manager.Socket.On(SocketIOEventTypes.Disconnect, delegate { _initAppCompleted = false; });

            _manager.Socket.On("serverEvents", OnServerEvents);
            _manager.Socket.On("httpResponse", OnHttpResponse);

			_cache = SocketHttpCache.GetCacheService();

		    Settings.CHAT_GLOBAL.Changed += OnChatGlobalChanged;
		    OnChatGlobalChanged(Settings.CHAT_GLOBAL.IsEnabled());
        }

        public static RSG.IPromise Init()
        {
            var promise = new RSG.Promise();
            _instance = new SocketConnection(Request.BASE_URL);
            _instance._initPromise = promise;
            return promise;
        }

		/// <summary>
		/// Same as InitAppWithTokenOnly, but first obtains an access token from
		/// App.instance.facebook. If no token is available, the Init promise is rejected.
		/// </summary>
		private void InitAppWithAccessToken(string socketID) {
			App.instance.facebook.GetAccessToken().Done((accessToken) => {
				new InitApp(socketID, accessToken)
					.Run((_) => {
						_initAppCompleted = true;

						// promise of Init()
						if(_initPromise != null) {
							_initPromise.Resolve();
							_initPromise = null;
						}
					});
			},
			(_) => {
				_initPromise.Reject(new InvalidOperationException("no accessToken available"));
			});
		}

		private void InitAppWithTokenOnly(string socketID) {
			new InitApp(socketID, string.Empty)
				.Run((_) => {
					_initAppCompleted = true;

					// promise of Init()
					if(_initPromise != null) {
						_initPromise.Resolve();
						_initPromise = null;
					}
				});
		}

		private void OnChatGlobalChanged(bool isEnabled) {
			if(isEnabled) JoinGlobal();
			else LeaveGlobal();
		}

		private void LeaveGlobal() {
			// The guards emit a room event only when membership actually changes.
			if(!_inGlobal) return;

			_inGlobal = false;
	        _manager.Socket.Emit("leaveRoom", "global");
		}

		private void JoinGlobal() {
			if(_inGlobal) return;

			_inGlobal = true;
	        _manager.Socket.Emit("joinRoom", "global");
		}

	    /// <summary>
	    /// True only when the socket is open and InitApp has completed on it. IsOpen checks the
	    /// socket alone.
	    /// </summary>
	    public static bool IsConnected() {
		    return _instance._manager.Socket.IsOpen && _instance._initAppCompleted;
	    }

	    public static bool IsOpen() {
		    return _instance._manager.Socket.IsOpen;
	    }

	    public static void Reconnect() {
		    if(!_instance._manager.Socket.IsOpen) _instance._manager.Open();
	    }

        public static void SendHttpRequest<T>(RequestAction<T> action, HttpSocketResponseDelegate httpResponseDelegate) where T : AResult {
            _instance.DoSendHttpRequest(action, httpResponseDelegate);
        }

        private void DoSendHttpRequest<T>(RequestAction<T> action, HttpSocketResponseDelegate httpResponseDelegate) where T : AResult {
            int requestID = ++_lastRequestID;

            // Non-GET requests send the client's current version of each model, or -1 when that
            // model is not loaded. "w" is always sent as -1.
            if(action.GetHttpMethod() != HttpMethod.Get) {
                action.AddField("i", Models.i18n == null ? -1 : Models.i18n.version);
                action.AddField("c", Models.con == null ? -1 : Models.con.version);
                action.AddField("a", Models.all == null ? -1 : Models.all.version);
                action.AddField("u", Models.user == null ? -1 : Models.user.version);
                action.AddField("t", Models.town == null ? -1 : Models.town.version);
                action.AddField("m", Models.map == null ? -1 : Models.map.version);
                action.AddField("g", Models.group == null ? -1 : Models.group.version);
                action.AddField("w", -1);
            }

            // try to retrieve cached response
            var cacheEntity = _cache.TryGetCacheEntity(action);

            // A cache hit skips the server only while its expiry lies in the future. An expired
            // entry can still supply an ETag below.
            if (cacheEntity != null && cacheEntity.expires > DateTime.UtcNow) {
                // simulate response to prevent modification of cached content
                HttpSocketResponse httpSocketResponseCopy = cacheEntity.GetResponse();
                // Setting these to null removes the x-server-in and x-server-out headers, so
                // GetServerIn and GetServerOut return null for a cache hit.
                httpSocketResponseCopy.serverIn = null;
                httpSocketResponseCopy.serverOut = null;
                httpResponseDelegate(httpSocketResponseCopy);
                return;
            }

			// set up callbacks for delayed and timed out requests
			RSG.Promise requestEndPromise = new RSG.Promise();
			// Race settles on whichever finishes first. If the response arrived before
			// REQUEST_SLOW, the promise is already resolved and no slow event fires.
			RSG.Promise.Race(App.promiseTimer.WaitFor(Request.REQUEST_SLOW.Seconds), requestEndPromise).Then(() => {
				if(requestEndPromise.CurState == RSG.PromiseState.Resolved) return;
				if(OnSlowRequest != null) OnSlowRequest(requestID);
			}).Done();

			// Removes the waiting entry either when the response arrives, raising OnEndRequest, or
			// at REQUEST_TIMEOUT, raising OnTimeoutRequest. A response that arrives after the
			// timeout then finds no entry.
			RSG.Promise.Race(App.promiseTimer.WaitFor(Request.REQUEST_TIMEOUT.Seconds), requestEndPromise).Then(() => {
				_waitingRequests.Remove(requestID);

				if(requestEndPromise.CurState == RSG.PromiseState.Resolved) {
					if(OnEndRequest != null) OnEndRequest(requestID);
					return;
				}


				if(OnTimeoutRequest != null) OnTimeoutRequest(requestID);
			}).Done();

			// With an ETag the server may answer 304, which OnHttpResponse serves from this same
			// cache entry.
			if(cacheEntity != null && !string.IsNullOrEmpty(cacheEntity.etag)) {
				// 304 possible
				action.AddHeader("if-none-match", cacheEntity.etag);

				// store requestInfo for later response
				_waitingRequests.Add(requestID, new RequestInfo(action, httpResponseDelegate, requestEndPromise));

				// send request to server
				_manager.Socket.Emit("httpRequest", JsonConvert.SerializeObject(new HttpSocketRequest<T>(requestID, action)));

				return;
			}

			// store requestInfo for later response
			_waitingRequests.Add(requestID, new RequestInfo(action, httpResponseDelegate, requestEndPromise));

			// send request to server
			_manager.Socket.Emit("httpRequest", JsonConvert.SerializeObject(new HttpSocketRequest<T>(requestID, action)));
        }

        private void OnHttpResponse(Socket socket, Packet packet, params object[] args)
        {
            var packetPayload = packet.RemoveEventName(true);

            var httpSocketResponse = DecodeSocketResponse<HttpSocketResponse>(packetPayload);
            if(httpSocketResponse == null) return;

            RequestInfo requestInfo;

            if(_waitingRequests.TryGetValue(httpSocketResponse.requestID, out requestInfo)) {
                requestInfo.endPromise.Resolve();

                // A 304 must have an empty body and must map to a cached response that is not
                // itself a 304. Any violation throws from the socket handler.
                if(httpSocketResponse.statusCode == 304) { // not modified
                    if(httpSocketResponse.response != null && httpSocketResponse.response.Length > 0)
                        throw new InvalidOperationException("statusCode = 304, but response non-empty");

                    var cachedEntity = _cache.TryGetCacheEntity(requestInfo.cacheable);

                    if(cachedEntity == null)
                        throw new InvalidOperationException("statusCode = 304, but no cacheEntity");

                    // Example: a body cached earlier is passed on with this reply's server
                    // timestamps, so timing reflects the current round trip.
                    var cachedResponse = cachedEntity.GetResponse();
                    if(cachedResponse.statusCode == 304)
                        throw new InvalidOperationException("statusCode = 304, and dito for cachedResponse");

                    // replace server timestamps of cached response to get correct time measurement
                    cachedResponse.serverIn = httpSocketResponse.serverIn;
                    cachedResponse.serverOut = httpSocketResponse.serverOut;

                    requestInfo.responseDelegate(cachedResponse);
                }
                else {
                    // cache received data
                    _cache.Store(requestInfo.cacheable, httpSocketResponse, packetPayload);

                    requestInfo.responseDelegate(httpSocketResponse);
                }
            }
        }

        private void OnServerEvents(Socket socket, Packet packet, params object[] args) {
            var packetPayload = packet.RemoveEventName(true);

            // Decode failures yield null, and only a successfully decoded array is stored.
            var serverEvents = DecodeSocketResponse<IServerEvent[]>(packetPayload);

            if(serverEvents != null) {
                ServerEventStore.AddEvents(serverEvents);
            }

			if(OnEndServerEvent != null)
	            OnEndServerEvent();
        }

	    /// <summary>
	    /// Errors are logged and turned into null, so a malformed packet does not throw out of a
	    /// socket handler.
	    /// </summary>
	    private T DecodeSocketResponse<T>(string packetPayload) where T : class {
			try {
				return JsonConvert.DeserializeObject<T>(packetPayload, _jsonSettings);
			}
			catch(Exception e) {
				Debug.LogException(e);
				return null;
			}
	    }

		/// <summary>
		/// Becomes the JSON body of the "httpRequest" event. It holds the ID the server echoes
		/// back, the method name, and the action's headers and fields.
		/// </summary>
		private class HttpSocketRequest<T> where T : AResult {
            public int requestID;

            public string method;
            public Dictionary<string, string> headers;
            public Dictionary<string, string> fields;

            public HttpSocketRequest(int _requestID, RequestAction<T> _action) {
                requestID = _requestID;
                method = _action.GetHttpMethod().ToString();
                headers = _action.GetHeaders();
                fields = _action.GetFields();
            }
        }

        private class RequestInfo {
            /// <summary>
            /// The action itself, used again on a 304 to look up its cache entry.
            /// </summary>
            public SocketHttpCacheable cacheable;
            public HttpSocketResponseDelegate responseDelegate;
	        public RSG.IPendingPromise endPromise;

            public RequestInfo(SocketHttpCacheable _cacheable, HttpSocketResponseDelegate _responseDelegate, RSG.IPendingPromise _endPromise) {
                cacheable = _cacheable;
                responseDelegate = _responseDelegate;
		        endPromise = _endPromise;
            }
        }

		public delegate void HttpSocketResponseDelegate(HttpSocketResponse httpSocketResponse);
        [Serializable]
	    public class HttpSocketResponse {

			private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	        public int requestID;
	        public int statusCode;
            public Dictionary<string, string> headers;
            public byte[] response;

		    /// <summary>
		    /// The header holds milliseconds since EPOCH, so "1500" gives EPOCH plus 1.5 seconds. A
		    /// missing or non-numeric value gives null.
		    /// </summary>
		    public DateTime? GetServerIn() {
				if(serverIn == null) return null;

				long result;
				if(!long.TryParse(serverIn, out result)) return null;

				return EPOCH.AddMilliseconds(result);
			}

		    public DateTime? GetServerOut() {
				if(serverOut == null) return null;

				long result;
				if(!long.TryParse(serverOut, out result)) return null;

				return EPOCH.AddMilliseconds(result);
			}

			/// <summary>
			/// Backed by the headers dictionary, so headers must be non-null. Setting null or an
			/// empty string removes the header.
			/// </summary>
			public string serverIn {
				get {
					string result;
					return headers.TryGetValue("x-server-in", out result) ? result : null;
				}
				set {
					if(string.IsNullOrEmpty(value)) headers.Remove("x-server-in");
					else headers["x-server-in"] = value;
				}
			}

			public string serverOut {
				get {
					string result;
					return headers.TryGetValue("x-server-out", out result) ? result : null;
				}
				set {
					if(string.IsNullOrEmpty(value)) headers.Remove("x-server-out");
					else headers["x-server-out"] = value;
				}
			}

		    /// <summary>
		    /// A null body yields an empty string and is not unzipped.
		    /// </summary>
		    public string GetDecompressedResponse() {
			    return response == null ? string.Empty : Utilities.Unzip(response);
		    }
        }
    }
}
