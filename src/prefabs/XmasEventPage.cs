using UnityEngine.UI;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;

namespace prefabs {
/// <summary>
/// The "xmasEvent" window: the stars collected so far and, once enough are collected, the claim of
/// the reward. The reward itself arrives as an xmasRewardEvent.
/// </summary>
public class XmasEventPage : Page {
    public Text text;
    public Slider progress;
    public Button claimButton;

    private void OnEnable() {
        User.Changed += OnUserChanged;
    }

    private void OnDisable() {
        User.Changed -= OnUserChanged;
    }

    /// <summary>
    /// The window closes once the event is over.
    /// </summary>
    private void OnUserChanged() {
        User.XmasEvent e = Models.user.xmasEvent;
        if(e == null) {
            Close();
            return;
        }
        int missing = e.starsNeeded - e.stars;
        progress.maxValue = e.starsNeeded;
        progress.value = e.stars;
        text.text = Models.i18n.Get("xmasEvent.text",
            "title", Models.i18n.Get("xmasEvent.title"),
            "needed", missing > 0 ? Models.i18n.Get("xmasEvent.needed", "needed", GetStarsText(missing)) : Models.i18n.Get("xmasEvent.ready"));
        claimButton.interactable = missing <= 0;
    }

    private static string GetStarsText(int num) {
        return num == 1 ? Models.i18n.Get("xmasEvent.stars.number.sg") : Models.i18n.Get("xmasEvent.stars.number.pl", "num", num);
    }

    public override string GetTitle() {
        return Models.i18n.Get("xmasEvent.title");
    }

    public void OnClaimRewardClick() {
        Sound.BUTTON.Play();
        new ClaimXmasReward(new ActionButton(claimButton)).Run();
    }
}
}
