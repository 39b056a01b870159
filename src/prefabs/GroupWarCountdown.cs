/*
 * Shows a countdown to the next scheduled group war for a player who is in a group with no war
 * running. It appears when the schedule reports a war soon or the group is already registered.
 * Refresh decides visibility, shows the group logo only when the group is registered, and starts a
 * timer that ends at the scheduled time. The timer is dropped when the object is disabled. When it
 * finishes, a registered group sees "..." and others lose the widget.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using Timer = drataVio.core.TimerController.Timer;
using scene.ui;

namespace prefabs {
public class GroupWarCountdown : MonoBehaviour {
    public Text countdown;
    public GroupLogo logo;

    private Timer _timer;

    void OnDisable() {
        ClearTimer();
    }

    private void ClearTimer() {
        if(_timer != null) {
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }
    }

    private void OnCountdownTick(double remaining) {
         countdown.text = Utilities.FormatTime(remaining);
    }

    private void OnCountdownDone() {
        if(Models.group.groupWarRegistration != null) {
            countdown.text = "...";
        } else {
            gameObject.SetActive(false);
        }
    }

    public void Refresh() {
        if(!Models.user.hasGroup || Models.group.groupWar != null) {
            gameObject.SetActive(false);
            return;
        }

        bool isRegistered = Models.group.groupWarRegistration != null;
        if(!Models.all.groupWarSchedule.soon && !isRegistered) {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        if(isRegistered) {
            logo.SetActive(true);
            logo.SetData(Models.group, true);
        } else {
            logo.SetActive(false);
        }

        // Clearing the old timer first lets Refresh be called repeatedly without stacking timers.
        ClearTimer();
        _timer = TimerController.RegisterTimer(Models.all.groupWarSchedule.dt, OnCountdownTick, 1, OnCountdownDone);
    }

    public void OnClick() {
        scene.audio.Sound.BUTTON.Play();
        Window.Show("groupWarRegistration");
        scene.GameController.instance.ToggleMap();
    }
}
}
