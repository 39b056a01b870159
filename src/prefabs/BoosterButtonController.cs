using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using drataVio.models;
using scene.audio;

namespace prefabs {
/// <summary>
/// One booster toggle of a battle: starts as saved in the town defense, shows how many the user
/// holds, and opens the buy page when there are none. Changed fires on every toggle.
/// </summary>
public class BoosterButtonController : MonoBehaviour {
    public static event Action Changed;

    public Image icon;
    public Text amount;
    public GameObject activeMark;

    private BoosterController _controller;
    private Constants.BoosterItem _booster;

    public bool active { get; private set; }

    /// <summary>
    /// True when the toggle differs from the town defense as saved now.
    /// </summary>
    public bool dirty {
        get { return _booster != null && active != IsSaved(); }
    }

    public void Init(BoosterController controller, Constants.BoosterItem booster) {
        _controller = controller;
        _booster = booster;
        active = IsSaved();
        icon.sprite = booster.icon;
        Refresh();
    }

    public void Refresh() {
        amount.text = GetCount().ToString("N0");
        activeMark.SetActive(active);
    }

    public void OnClick() {
        Sound.BUTTON.Play();
        if(GetCount() == 0) {
            _controller.OnBoosterButtonOpenPage(_booster);
            return;
        }
        active = !active;
        Refresh();
        if(Changed != null) {
            Changed();
        }
    }

    private bool IsSaved() {
        return Models.town.defenseBoosters.Contains(_booster.type);
    }

    private int GetCount() {
        int count;
        Models.user.boosterItems.TryGetValue(_booster.type, out count);
        return count;
    }
}
}
