/*
 * Shows one party's summary during a battle: its starting unit count, losses, remaining units,
 * owner identity and active boosters. UpdateView writes the counters and then calls
 * profile.Accept(this), which dispatches to the matching Visit overload. User profiles show their
 * rank and the booster row, NPC profiles hide both, and group or admin profiles throw. The booster
 * lists are built in OnEnable into static fields, and the unit-tracking SetData reads them, so the
 * component must be enabled before that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using prefabs;

namespace battle {
  public class BattlePartyOverlayController : MonoBehaviour, IProfileView {
    private static readonly Color activeColor = new Color32(255, 255, 255, 255);
    /// <summary>
    /// The lower alpha of 96 dims the icons of boosters the party did not bring.
    /// </summary>
    private static readonly Color inactiveColor = new Color32(255, 255, 255, 96);

    public Sprite attackerIcon;
    public Sprite defenderIcon;

    public Image roleIcon;

    public GameObject userContainer;
    public Transform boosterContainer;
    public Logo logo;
    public Text username;
    public Image rankIcon;
    public Text rankName;
    public Text start;
    public Text losses;
    public Text current;

    /// <summary>
    /// Static, so all overlays share the lists; each instance rebuilds them on its own first
    /// enable.
    /// </summary>
    private static Constants.BoosterItem[] attackBoosters;
    private static Constants.BoosterItem[] defenseBoosters;

    private IProfile _profile;
    private int _start;
    private int _losses;
    private int _current;

    private bool _initialized;

    private void OnEnable() {
      if (_initialized) {
        return;
      }
      attackBoosters = new Constants.BoosterItem[] {
        Models.con.boosterItems["powerOffensive"],
        Models.con.boosterItems["healthOffensive"],
        Models.con.boosterItems["medEvac"],
        Models.con.boosterItems["lootBonus"]
      };
      defenseBoosters = new Constants.BoosterItem[] {
        Models.con.boosterItems["powerDefensive"],
        Models.con.boosterItems["healthDefensive"]
      };
      _initialized = true;
    }

    /// <summary>
    /// This overload tracks no units. The booster row is hidden after UpdateView because, for a
    /// user profile, the visitor has just switched it on.
    /// </summary>
    public void SetData(IProfile profile, int start) {
      _profile = profile;
      _start = start;
      _losses = 0;
      _current = _start;
      UpdateView();

      boosterContainer.gameObject.SetActive(false);
    }

    public void SetData(IProfile profile, ICollection<UnitController> units, bool isAttacker, string[] boosters) {
      _profile = profile;
      // The starting count is the total amount across all of the party's units.
      _start = units.Sum(e => e.model.amount);
      _losses = 0;
      _current = _start;
      roleIcon.sprite = isAttacker ? attackerIcon : defenderIcon;
      UpdateView();

      foreach (var unit in units) {
        // Each amount change adds its delta to the losses, and the current count is recomputed
        // from the start. For example, start 50 and a delta of 5 give losses 5 and current 45.
        unit.model.AmountChanged += (sender, e) => {
          _losses += e.GetDelta();
          _current = _start - _losses;

          losses.text = _losses.ToString();
          current.text = _current.ToString();
        };
      }

      var boosterItems = isAttacker ? attackBoosters : defenseBoosters;
      int index = 0;

      // Child i of the container receives booster i, so the container needs at least as many
      // children as the longer list, which has four entries.
      foreach(var boosterItem in boosterItems) {
        var child = boosterContainer.GetChild(index++);
        var boosterImage = child.GetComponent<Image>();
        boosterImage.sprite = boosterItem.icon;
        // A booster shows at full colour only when its type is in the boosters array passed in.
        boosterImage.color = boosters.Contains(boosterItem.type) ? activeColor : inactiveColor;
        child.SetActive(true);
      }

      // Hides the children left unused; a defender's two boosters leave children 2 and 3 hidden.
      while(index < boosterContainer.childCount) {
        boosterContainer.GetChild(index++).gameObject.SetActive(false);
      }
    }

    private void UpdateView() {
      start.text = _start.ToString();
      losses.text = _losses.ToString();
      current.text = _current.ToString();

      _profile.Accept(this);
    }

    public void Visit(IUserProfile profile) {
      userContainer.SetActive(true);
      username.text = profile.name;
      logo.SetData(profile, true);
      rankIcon.sprite = UserHelpers.RankIcon(profile);
      rankName.text = UserHelpers.RankText(profile);
      rankIcon.SetActive(true);
      rankName.SetActive(true);
      boosterContainer.SetActive(true);
    }

    public void Visit(INpcProfile profile) {
      userContainer.SetActive(true);
      username.text = profile.name;
      logo.SetData(profile, true);
      rankIcon.SetActive(false);
      rankName.SetActive(false);
      boosterContainer.SetActive(false);
    }

    public void Visit(IGroupProfile profile) {
      throw new NotSupportedException();
    }

    public void Visit(IAdminProfile profile) {
      throw new NotSupportedException();
    }
  }
}
