/*
 * Special payment offer window. While enabled it follows payment changes: with no active offer it
 * closes, and otherwise it shows the maximum bonus and a countdown to the offer's end in a
 * highlight color. Only one timer is kept, deregistered before a new one is made and again on
 * disable, so countdowns don't pile up.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using scene.audio;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class PaymentSpecial : FullscreenWindow
    {

        public Text percent;
        public Text text;
        private const string HIGHLIGHT_COLOR = "#01AEDFFF";
        private TimerController.Timer _timer;

        private void OnEnable()
        {
            Payment.Changed += OnPaymentChanged;
        }

        private void OnDisable()
        {
            Payment.Changed -= OnPaymentChanged;
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        private void OnPaymentChanged()
        {
            if (!Models.payment.HasActiveOffer())
            {
                Fullscreen.Hide();
                return;
            }
            Payment.Offer offer = Models.payment.offer;
            percent.text = offer.maxBonus + "%";
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
            // The first text is built from server time at once, so a countdown is shown before the
            // timer's first tick.
            string remainingText = Models.i18n.Get("payment.special.text.remaining",
                "remaining", Utilities.FormatTime(offer.dtEnd.Subtract(App.ServerNow)).Color(HIGHLIGHT_COLOR));
            string bonusText = Models.i18n.Get("payment.special.text.bonus",
                "bonus", Models.i18n.Get("payment.special.bonus", "percent", offer.maxBonus + "%").Color(HIGHLIGHT_COLOR));
            text.text = remainingText + "\n" + bonusText;
            // Each tick rebuilds only the remaining-time part and reuses bonusText, which is built
            // once per payment change.
            _timer = TimerController.RegisterTimer(offer.dtEnd, remainingSeconds =>
            {
                remainingText = Models.i18n.Get("payment.special.text.remaining",
                    "remaining", Utilities.FormatTime(remainingSeconds).Color(HIGHLIGHT_COLOR));
                text.text = remainingText + "\n" + bonusText;
            }, 1);
        }

        public void OnContentClick()
        {
            Sound.BUTTON.Play();
            UiController.overlay.ShowCoinShop(false);
        }
    }
}
