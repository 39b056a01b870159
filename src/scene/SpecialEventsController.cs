/*
 * Forwards the user's Christmas and Halloween event data to their handlers on each user change. It
 * keeps the last data so that a map change can resend the Halloween data and the intro can hold
 * back the Christmas data. Subscriptions made in Start are removed in OnDestroy.
 */
using drataVio.models;
using UnityEngine;

namespace scene
{
    public class SpecialEventsController : MonoBehaviour
    { 
        public XmasHandler xmas;
        public HalloweenHandler halloween;

        User.XmasEvent _xmas;
        User.HalloweenEvent _hw;

        void Start()
        {
            ChangeEventSource<User>.Changed += OnUserChanged;
            ChangeEventSource<Map>.Changed += OnMapChanged;
		}

        void OnDestroy()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
            ChangeEventSource<Map>.Changed -= OnMapChanged;
        }

        /// <summary>
        /// Passes the user's event data to its handlers on every user change.
        /// </summary>
        void OnUserChanged()
        {
            SetXmas(Models.user.xmasEvent);
            SetHalloween(Models.user.halloweenEvent);
        }

        /// <summary>
        /// The Halloween boss comes and goes with its sector on the map.
        /// </summary>
        void OnMapChanged()
        {
            halloween.SetData(_hw);
        }

        void SetXmas(User.XmasEvent e)
        {
            // The handler gets the data on every call, whether or not it changed.
            xmas.SetData(e);

            if (_xmas != e)
            {
                _xmas = e;
            }
        }
        
        void SetHalloween(User.HalloweenEvent e)
        {
            halloween.SetData(e);

            if (_hw != e)
            {
                _hw = e;
            }
        }

        public void PrepareForIntro(bool introRunning)
        {
            // While the intro runs the handler gets null, and afterwards the cached event is
            // restored.
            xmas.SetData(introRunning ? null : _xmas);
        }
   }
}
