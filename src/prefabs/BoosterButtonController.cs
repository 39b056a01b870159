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
    private bool _saved;

    public bool active { get; private set; }

    /// <summary>
    /// True when the toggle differs from the saved town defense.
    /// </summary>
    public bool dirty {
        get { return active != _saved; }
    }

    public void Init(BoosterController controller, Constants.BoosterItem booster) {
        _controller = controller;
        _booster = booster;
        _saved = Models.town.defenseBoosters.Contains(booster.type);
        active = _saved;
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

    private int GetCount() {
        int count;
        Models.user.boosterItems.TryGetValue(_booster.type, out count);
        return count;
    }
}
}
