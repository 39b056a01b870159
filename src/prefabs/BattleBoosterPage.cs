/*
 * A page for buying some quantity of one booster. The slider and the input field mirror each
 * other, and the coin label shows the booster's coin price times the slider value. SetData fills
 * the description and icon and starts at one. Submitting passes the button, the booster and the
 * truncated count to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

using scene.audio;
using drataVio.models;

namespace prefabs {
public class BattleBoosterPage : Page {
    public Text description;
    public Image boosterIcon;

    public Text coinAmount;
    public InputField input;
    public Slider slider;

    public Button btnSubmit;

    BoosterController _controller;
    Constants.BoosterItem _booster;


    public void SetData(BoosterController controller, Constants.BoosterItem booster) {
        _controller = controller;
        _booster = booster;

        description.text = _booster.description;
        boosterIcon.sprite = booster.icon;

        slider.value = 1;
        OnSliderChange();
    }

    public override string GetTitle() {
        return _booster.title;
    }

    public void OnInputChange() {
        float value;
        // Empty or unparseable text leaves the slider unchanged, and the slider clamps parsed
        // values to its range.
        if(!string.IsNullOrEmpty(input.text) && float.TryParse(input.text, out value)) {
            slider.value = value;
            UpdateCoins();
        }
    }

    public void OnSliderChange() {
        input.text = slider.value.ToString();
        UpdateCoins();
    }

    private void UpdateCoins() {
        // For example, coin 50 with slider 3.7 gives 50 × 3 = 150.
        coinAmount.text = (_booster.coin * (int) slider.value).ToString();
    }

    public void OnBuyBoosterClick() {
        scene.audio.Sound.BUTTON.Play();
        _controller.OnBoosterPageSubmit(btnSubmit, _booster, (int) slider.value);
    }
}
}
