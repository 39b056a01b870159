/*
 * Shows the group war in progress: the time left and both groups' tags, logos and points. Refresh
 * hides the panel when there is no war. Otherwise it replaces the countdown timer and fills in
 * both sides. Clicking fetches the war's details and opens a result page with them.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using Timer = drataVio.core.TimerController.Timer;
using scene.ui;

namespace prefabs {
public class GroupWarStandings : MonoBehaviour {
    public Text warCountdown;
    public Text myName;
    public Logo myLogo;
    public Text myPoints;
    public Text opponentName;
    public Logo opponentLogo;
    public Text opponentPoints;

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

    private void OnWarTick(double remaining) {
         warCountdown.text = Utilities.FormatTime(remaining);
    }

    public void Refresh() {
        Group.GroupWar groupWar = Models.group.groupWar;
        if(groupWar == null) {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        ClearTimer();
        // The end time is the war's start plus the configured maximum in seconds. For example, a
        // start of 18:00 with 7200 seconds gives 20:00.
        DateTime dtEnd = groupWar.dtStart + TimeSpan.FromSeconds(Models.con.game.groupWarMaxDuration);
        _timer = TimerController.RegisterTimer(dtEnd, OnWarTick, 1);

        myLogo.SetData(Models.group, false);
        myName.text = "[" + Models.group.tag + "]";
        myPoints.text = groupWar.points.ToString("N0");

        opponentLogo.SetData(groupWar.opponent, false);
        opponentName.text = "[" + groupWar.opponent.tag + "]";
        opponentPoints.text = groupWar.opponentPoints.ToString("N0");
    }

    public void OnClick() {
        // The result page opens only inside the request's callback, once the info has arrived.
        new GetGroupWarInfo(Models.group.groupWar.warID).Run((GetGroupWarInfo.Result result) => {
            Fullscreen.Show<GroupWarResult>("groupWarResult", delegate(GroupWarResult page) {
                page.SetData(result.warInfo, false);
            });
        });
    }

}
}
