/*
 * Timed loading overlay: Show activates it and registers a three-second timer on the server clock
 * that deactivates it again. Calling Show while the overlay is running replaces the timer and
 * restarts the three seconds, and disabling the object cancels any pending timer.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
    public class ShopItemCoinsLoading : MonoBehaviour {
        private const float TIME = 3f;

        private TimerController.Timer _timer;

        void OnDisable() {
            if (_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        public void Show() {
            if (_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            _timer = TimerController.RegisterTimer(App.ServerNow.AddSeconds(TIME), OnTimeDone);
            gameObject.SetActive(true);
        }

        private void OnTimeDone() {
            gameObject.SetActive(false);   
        }
    }
}
