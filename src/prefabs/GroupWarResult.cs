using UnityEngine.UI;

using drataVio.core;
using drataVio.core.actions;
using scene.audio;

namespace prefabs {
/// <summary>
/// A group war on two tabs: the overview of a finished war and the members' details. A running
/// war has only its details. A new result (from the feedback queue) sounds victory or defeat, and
/// closing it moves the feedback queue on.
/// </summary>
public class GroupWarResult : FullscreenWindow {
    public GroupWarOverview overview;
    public GroupWarDetails details;
    public Button overviewTab;
    public Button detailsTab;

    private bool _isNew;

    public void SetData(GetGroupWarInfo.GroupWarInfo groupWar, bool isNew) {
        _isNew = isNew;
        details.Init(groupWar);
        overviewTab.SetActive(!groupWar.IsActive());
        if(groupWar.IsActive()) {
            ShowDetails();
            return;
        }

        overview.Init(groupWar);
        ShowOverview();
        if(isNew) {
            (groupWar.IsVictory() ? Sound.VICTORY : Sound.DEFEAT).Play();
        }
    }

    public void OnOverviewClick() {
        Sound.BUTTON.Play();
        ShowOverview();
    }

    public void OnDetailsClick() {
        Sound.BUTTON.Play();
        ShowDetails();
    }

    private void ShowOverview() {
        overview.SetActive(true);
        details.SetActive(false);
        overviewTab.interactable = false;
        detailsTab.interactable = true;
    }

    private void ShowDetails() {
        overview.SetActive(false);
        details.SetActive(true);
        overviewTab.interactable = true;
        detailsTab.interactable = false;
    }

    public override void OnCloseClick() {
        base.OnCloseClick();
        if(_isNew) {
            Feedback.Next();
        }
    }
}
}
