/*
 * Drives two connection indicators. A slow-connection marker shows while any request reported as
 * slow is still pending. A no-connection marker is set by a periodic check that starts five
 * seconds after Start. That check reconnects the socket when the network is reachable but the
 * socket is closed, counts consecutive bad checks, and shows an error dialog when the count
 * reaches ten. A request timeout forces the no-connection marker on for the next three checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using drataVio.core;
using drataVio.models;

namespace drataVio
{
    public class NetworkStatus : MonoBehaviour
    {
        private const float START_UP_WAIT = 5f;
        private const int NO_CONNECTION_DIALOG_SECONDS = 10;
        public GameObject slowConnection;
        public GameObject noConnection;
        /// <summary>
        /// Number of checks that still show no connection after a timeout.
        /// </summary>
        private int _timeoutTicks = 0;
        private int _noConnectionSeconds = 0;

        private List<int> _slowRequests = new List<int>();

        void Start()
        {
            SocketConnection.OnSlowRequest += OnSlowRequest;
            SocketConnection.OnTimeoutRequest += OnTimeoutRequest;
            SocketConnection.OnEndRequest += OnEndRequest;
            App.promiseTimer.WaitFor(START_UP_WAIT).Then(() => TimerController.RegisterUpTimer(System.DateTime.UtcNow, CheckConnectionHandler));
        }

        void OnSlowRequest(int requestID)
        {
            _slowRequests.Add(requestID);
            ManageSlowConnection();
        }

        void OnTimeoutRequest(int requestID)
        {
            // Remove does nothing for an id that is not in the list.
            _slowRequests.Remove(requestID);
            ManageSlowConnection();
            _timeoutTicks = 3;
        }

        void OnEndRequest(int requestID)
        {
            _slowRequests.Remove(requestID);
            ManageSlowConnection();
        }

        void ManageSlowConnection()
        {
            // The slow marker stays off while the no-connection marker is active. It is only
            // re-evaluated on request events, not when the check changes the no-connection marker.
            slowConnection.SetActive(!noConnection.activeSelf && _slowRequests.Count > 0);
        }

        void CheckConnectionHandler(double elapsedSeconds)
        {
            bool networkReachable = Application.internetReachability != NetworkReachability.NotReachable;
            bool socketOpen = SocketConnection.IsOpen();
            if (networkReachable && !socketOpen)
            {
                SocketConnection.Reconnect();
            }
            // Resets to zero on a good check and otherwise grows by one. Because the test below
            // uses == rather than >=, the dialog appears once per outage: at 10 it fires, at 11
            // and beyond it does not.
            _noConnectionSeconds = (networkReachable && socketOpen ? 0 : (_noConnectionSeconds + 1));
            bool connectionOk = networkReachable && socketOpen && _timeoutTicks == 0;
            noConnection.SetActive(!connectionOk);
            if (_timeoutTicks > 0)
            {
                _timeoutTicks--;
            }
            if (_noConnectionSeconds == NO_CONNECTION_DIALOG_SECONDS)
            {
                Dialog.Error(Models.i18n.Get("connection.dead"), null);
            }
        }
    }
}
