// Stands in for BestHTTP's socket.io client (BestHTTP.SocketIO), handing on to the NuGet package
// SocketIOClient (socket.io 4, EIO 4). Connect, disconnect and incoming events reach the handlers
// on the engine's frame loop (UnityEngine.EngineHost.Post), never on the socket's threads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BestHTTP.SocketIO.Transports;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SocketIOClient;
using UnityEngine;

namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes { Polling, WebSocket }
}

namespace BestHTTP.SocketIO
{
    public enum SocketIOEventTypes { Unknown = -1, Connect = 0, Disconnect = 1, Event = 2, Ack = 3, Error = 4, BinaryEvent = 5, BinaryAck = 6 }

    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);

    public sealed class SocketOptions
    {
        public TransportTypes ConnectWith { get; set; } = TransportTypes.WebSocket;
        public bool AutoConnect { get; set; } = true;
    }

    public sealed class HandshakeData
    {
        // The socket.io socket id the server knows this client by (socket.id on a v4 server).
        public string Sid { get; internal set; }
    }

    public sealed class Packet
    {
        private readonly string _args;

        internal Packet(string args) { _args = args; }

        // The event's arguments as JSON text without the event name: `["ev",{"a":1}]` gives
        // `{"a":1}` (several arguments are joined with commas); false keeps the enclosing brackets.
        // Binary attachments appear as base64 strings.
        public string RemoveEventName(bool removeArrayMarks)
        {
            return removeArrayMarks ? _args : "[" + _args + "]";
        }
    }

    public sealed class Socket
    {
        private readonly SocketManager _manager;
        private readonly Dictionary<string, List<SocketIOCallback>> _handlers = new Dictionary<string, List<SocketIOCallback>>();

        internal Socket(SocketManager manager) { _manager = manager; }

        public bool IsOpen { get; internal set; }

        // When true, handlers get the arguments decoded (Json.NET values) in args; else args is empty.
        public bool AutoDecodePayload { get; set; } = true;

        public void On(SocketIOEventTypes type, SocketIOCallback callback)
        {
            AddHandler(type.ToString().ToLowerInvariant(), callback);
        }

        public void On(string eventName, SocketIOCallback callback)
        {
            if (AddHandler(eventName, callback)) _manager.Listen(eventName);
        }

        // True for the first handler of this name.
        private bool AddHandler(string eventName, SocketIOCallback callback)
        {
            List<SocketIOCallback> list;
            var first = !_handlers.TryGetValue(eventName, out list);
            if (first) _handlers[eventName] = list = new List<SocketIOCallback>();
            list.Add(callback);
            return first;
        }

        public Socket Emit(string eventName, params object[] args)
        {
            _manager.Send(eventName, args);
            return this;
        }

        internal void Dispatch(string eventName, string args)
        {
            List<SocketIOCallback> list;
            if (!_handlers.TryGetValue(eventName, out list)) return;
            var packet = new Packet(args);
            var decoded = AutoDecodePayload && args.Length > 0
                ? JArray.Parse("[" + args + "]").Select(t => t is JValue ? ((JValue) t).Value : (object) t).ToArray()
                : new object[0];
            foreach (var callback in list.ToArray()) callback(this, packet, decoded);
        }
    }

    public sealed class SocketManager
    {
        private readonly SocketIOClient.SocketIO _client;
        private readonly object _lock = new object();
        private readonly List<KeyValuePair<string, object[]>> _offline = new List<KeyValuePair<string, object[]>>();
        private bool _connected;
        private bool _connecting;

        // uri is `<server>/socket.io/`: the server address and the socket.io path.
        public SocketManager(Uri uri, SocketOptions options)
        {
            Socket = new Socket(this);
            Handshake = new HandshakeData();
            _client = new SocketIOClient.SocketIO(new Uri(uri.GetLeftPart(UriPartial.Authority)), new SocketIOOptions {
                Path = uri.AbsolutePath.TrimEnd('/'),
                EIO = 4,
                Transport = options.ConnectWith == TransportTypes.WebSocket
                    ? SocketIOClient.Transport.TransportProtocol.WebSocket
                    : SocketIOClient.Transport.TransportProtocol.Polling
            });
            _client.OnConnected += (s, e) => OnConnected();
            _client.OnDisconnected += (s, reason) => OnDisconnected();
            if (options.AutoConnect) Open();
        }

        public Socket Socket { get; private set; }

        public HandshakeData Handshake { get; private set; }

        // Connects unless connected or connecting; the client then reconnects by itself after a drop.
        public void Open()
        {
            lock (_lock)
            {
                if (_connected || _connecting) return;
                _connecting = true;
            }
            _client.ConnectAsync().ContinueWith(t =>
            {
                lock (_lock) _connecting = false;
                if (t.IsFaulted) EngineHost.Post(() => Debug.LogException(t.Exception.GetBaseException()));
            });
        }

        // The client's handler for one event name (its OnAny misses events with binary attachments).
        internal void Listen(string eventName)
        {
            _client.On(eventName, response =>
            {
                var args = ArgsText(response);
                EngineHost.Post(() => Socket.Dispatch(eventName, args));
            });
        }

        // Packets emitted while not connected are sent once the connection is up, in order.
        internal void Send(string eventName, object[] args)
        {
            lock (_lock)
            {
                if (!_connected)
                {
                    _offline.Add(new KeyValuePair<string, object[]>(eventName, args));
                    return;
                }
                SendNow(eventName, args);
            }
        }

        private void SendNow(string eventName, object[] args)
        {
            _client.EmitAsync(eventName, args).ContinueWith(t => EngineHost.Post(() => Debug.LogException(t.Exception.GetBaseException())),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        private void OnConnected()
        {
            var sid = _client.Id;
            lock (_lock)
            {
                _connected = true;
                foreach (var p in _offline) SendNow(p.Key, p.Value);
                _offline.Clear();
            }
            EngineHost.Post(() =>
            {
                Handshake.Sid = sid;
                Socket.IsOpen = true;
                Socket.Dispatch("connect", string.Empty);
            });
        }

        private void OnDisconnected()
        {
            lock (_lock) _connected = false;
            EngineHost.Post(() =>
            {
                Socket.IsOpen = false;
                Socket.Dispatch("disconnect", string.Empty);
            });
        }

        private static string ArgsText(SocketIOResponse response)
        {
            var args = Enumerable.Range(0, response.Count).Select(i => response.GetValue(i).GetRawText()).ToArray();
            if (response.InComingBytes.Count > 0)
            {
                var array = JArray.Parse("[" + string.Join(",", args) + "]");
                foreach (var placeholder in array.Descendants().OfType<JObject>().Where(o => o["_placeholder"] != null).ToList())
                    placeholder.Replace(Convert.ToBase64String(response.InComingBytes[(int) placeholder["num"]]));
                args = array.Select(t => t.ToString(Formatting.None)).ToArray();
            }
            return string.Join(",", args);
        }
    }
}
