/*
 * Shows a button with a live countdown while the payment model has an active offer, and opens the
 * special offer page when it is clicked. It listens for Payment change events only while enabled.
 * Each event either hides the button or replaces the previous countdown timer with one that runs
 * to the offer's end.
 */
using UnityEngine;
using UnityEngine.UI;

using prefabs;
using drataVio;
using drataVio.core;
using Timer = drataVio.core.TimerController.Timer;
using drataVio.models;

public class PaymentOfferToggler : MonoBehaviour {
    public Button offerButton;
    public Text offerCountdown;

    private Timer _timer;

    void OnEnable() {
        ChangeEventSource<Payment>.Changed += OnPaymentChanged;
    }

    void OnDisable() {
        ChangeEventSource<Payment>.Changed -= OnPaymentChanged;
    }

    private void OnPaymentChanged() {
        if(!Models.payment.HasActiveOffer()) {
            offerButton.SetActive(false);
            return;
        }

        Payment.Offer offer = Models.payment.offer;
        // Deregistering the earlier timer first means repeated change events do not stack timers
        // on the same label.
        if(_timer != null) {
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }

        // The label is filled at once from the server clock rather than waiting for the timer
        // callback.
        offerCountdown.text = Utilities.FormatTime(offer.dtEnd.Subtract(App.ServerNow));
        _timer = TimerController.RegisterTimer(offer.dtEnd, OnTick, 1);

        offerButton.SetActive(true);
    }

    private void OnTick(double remaining) {
         offerCountdown.text = Utilities.FormatTime(remaining);
    }

    public void OnOfferButtonClick() {
        scene.audio.Sound.BUTTON.Play();
        Fullscreen.Show("paymentSpecial");
    }

}
