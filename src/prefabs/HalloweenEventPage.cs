using UnityEngine.UI;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;

namespace prefabs {
/// <summary>
/// The "halloweenEvent" window: bats, pumpkins and spiders collected so far; the reward of a token
/// type is claimed once enough of it are collected and arrives as a halloweenRewardEvent.
/// </summary>
public class HalloweenEventPage : Page {
    public Text bats;
    public Text pumpkins;
    public Text spiders;
    public Button batsButton;
    public Button pumpkinsButton;
    public Button spidersButton;

    private void OnEnable() {
        User.Changed += OnUserChanged;
    }

    private void OnDisable() {
        User.Changed -= OnUserChanged;
    }

    private void OnUserChanged() {
        User.HalloweenEvent e = Models.user.halloweenEvent;
        if(e == null) {
            Close();
            return;
        }
        SetTokens(bats, batsButton, e.bats, e.batsNeeded);
        SetTokens(pumpkins, pumpkinsButton, e.pumpkins, e.pumpkinsNeeded);
        SetTokens(spiders, spidersButton, e.spiders, e.spidersNeeded);
    }

    private static void SetTokens(Text text, Button button, int num, int needed) {
        text.text = num.ToString("N0") + "/" + needed.ToString("N0");
        button.interactable = num >= needed;
    }

    public override string GetTitle() {
        return Models.i18n.Get("halloweenEvent.title");
    }

    // Token types are named as in the halloweenTokenEvent.
    public void OnClaimBatsClick() {
        Claim(batsButton, "bat");
    }

    public void OnClaimPumpkinsClick() {
        Claim(pumpkinsButton, "pumpkin");
    }

    public void OnClaimSpidersClick() {
        Claim(spidersButton, "spider");
    }

    private void Claim(Button button, string tokenType) {
        Sound.BUTTON.Play();
        new ClaimHalloweenReward(new ActionButton(button), tokenType).Run();
    }
}
}
