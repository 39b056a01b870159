/*
 * Shows a coloured label on a coin product according to its label type; one type is a live
 * countdown to the product's expiry. The countdown runs on a TimerController timer held in _timer.
 * SetData and OnDisable both deregister that timer, so a reused or hidden label never keeps
 * ticking for an old product.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.models;
using evbetia.core.payment;
using drataVio.models.payment;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCoinsLabel : MonoBehaviour {
    static readonly Color HIGHLIGHT_BLUE = new Color32(47, 125, 202, 255);
    static readonly Color HIGHLIGHT_RED = new Color32(220, 0, 0, 255);
    static readonly Color HIGHLIGHT_GOLD = new Color32(222, 136, 0, 255);

    public Image background;
    public Text text;

    private TimerController.Timer _timer;

    public void SetData(ISealPaymentProductModel product) {

        // Cleared before the switch because only the Expire case starts a new timer.
        if (_timer != null) {
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }

        // A label type outside these cases leaves the active state as it was.
        switch (product.GetPaymentLabelType()) {
            case PaymentLabelType.None:
                gameObject.SetActive(false);
                break;
            case PaymentLabelType.Best:
                ShowAsBest();
                gameObject.SetActive(true);
                break;
            case PaymentLabelType.Famous:
                ShowAsFamous();
                gameObject.SetActive(true);
                break;
            case PaymentLabelType.Hot:
                ShowAsHot();
                gameObject.SetActive(true);
                break;
            case PaymentLabelType.Collection:
                ShowAsCollection();
                gameObject.SetActive(true);
                break;
            case PaymentLabelType.Expire:
                // Expire labels require the product to carry an expiry date, since Value is read
                // without a check.
                ShowAsExpire(product.GetExpire().Value);
                gameObject.SetActive(true);
                break;
        }
    }

    void OnDisable() {
        if (_timer != null) {
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }
    }

    void ShowAsBest() {
        background.color = HIGHLIGHT_GOLD;
        text.text = Models.i18n.Get("bestPrice").ToUpper();
    }

    void ShowAsCollection() {
        background.color = HIGHLIGHT_BLUE;
        text.text = Models.i18n.Get("activeCollection").ToUpper();
    }

    void ShowAsFamous() {
        background.color = HIGHLIGHT_GOLD;
        text.text = Models.i18n.Get("famous").ToUpper();
    }

    void ShowAsHot() {
        background.color = HIGHLIGHT_RED;
        text.text = Models.i18n.Get("hot").ToUpper();
    }

    void ShowAsExpire(DateTime endDate) {
        background.color = HIGHLIGHT_RED;

        // Seconds remaining on the server clock; for an end 90 seconds after ServerNow this is 90.
        var totalSecondsTillEnd = (endDate - App.ServerNow).TotalSeconds;

        // The first tick runs immediately so the label has text before the timer's first callback.
        OnExpireSecondTick(totalSecondsTillEnd);
        _timer = TimerController.RegisterTimer(endDate, OnExpireSecondTick, 1);
    }

    void OnExpireSecondTick(double totalSecondsTillEnd) {
        string newText = Utilities.FormatTime(totalSecondsTillEnd);
        if (newText != text.text) {
            text.text = newText;
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
