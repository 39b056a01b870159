/*
 * Shows an outpost's countdown to its sector's end time. Init hides the icon when no sector is
 * given; otherwise it writes the remaining time at once and registers a timer whose ticks rewrite
 * it.
 */
using drataVio.core;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace drataVio.map
{
    public class OutpostIcon : MonoBehaviour
    {
        public Text countdown;
        private TimerController.Timer _timer;

        public void Init(Map.OutpostSector sector)
        {

            if (sector == null)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            // Dropping the earlier timer keeps repeated Init calls, one per map change, from
            // stacking registrations.
            ResetTimer();
            countdown.text = Utilities.FormatTime(sector.dtEnd - App.ServerNow);
            _timer = TimerController.RegisterTimer(sector.dtEnd, OnCountdownTick, 1);
        }

        void OnDestroy()
        {
            ResetTimer();
        }

        private void OnCountdownTick(double remaining)
        {
            countdown.text = Utilities.FormatTime(remaining);
        }

        private void ResetTimer()
        {
            if (_timer == null)
                return;
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }
    }
}
