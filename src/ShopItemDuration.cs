/*
 * Shows one time-limited shop item and, when the user already holds it, a countdown to its expiry.
 * Init fills the fixed labels from the model and then calls UpdateState. UpdateState looks up the
 * expiry in the user's duration items and registers a timer whose callback rewrites the countdown
 * label. Buy sends the purchase through BuyDurationItem and refreshes once it completes. The page
 * calls UpdateState again on every user change, and each call first drops the previous timer, so
 * an item keeps at most one timer.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemDuration : AShopItem {
    public Image   icon;
    public Text    endDuration;
    public Text    itemName;
    public Text    duration;
    public Text    price;
    public Button  buyButton;
    
    private DurationItemModel _item;

    private TimerController.Timer _timer;

    public void Init(DurationItemModel item) {
        _item              = item;
        icon.sprite        = item.icon;
        itemName.text      = item.name;
        price.text         = item.price.ToString();
        duration.text      = Utilities.FormatTime(item.duration);
        UpdateState();
    }

    public override Sprite GetIcon() {
        return _item.icon;
    }

    public override bool IsBuyable() {
        return true;
    }

    public override string GetDescription() {
        return _item.description;
    }

    public override void Buy() {
        scene.audio.Sound.BUTTON.Play();
        new BuyDurationItem(
            new ActionButton(buyButton), 
            _item.type
        ).Run(a =>
        {
            Refresh();
        });
    }

    public void UpdateState() {
        // Dropping the old timer first matters because this runs on every user change; without it,
        // earlier timers would keep writing the same label.
        if (_timer != null) {
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }

        DateTime until;
        bool found = Models.user.durationItems.TryGetValue(_item.type, out until);
        if (found) {
            endDuration.text  = Utilities.FormatTime(until.Subtract(App.ServerNow));
            endDuration.SetActive(true);
            _timer = TimerController.RegisterTimer(until, OnSecondTick, 1);
        }
        else {
            endDuration.SetActive(false);
        }
    }

    // A running countdown would otherwise keep writing the destroyed label until the expiry.
    private void OnDestroy() {
        if (_timer != null) {
            TimerController.DeregisterTimer(_timer);
        }
    }

    private void OnSecondTick(double remaining) {
        endDuration.text = Utilities.FormatTime(remaining);
    }

    public DurationItemModel GetModel() {
        return _item;
    }
}
