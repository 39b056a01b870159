using UnityEngine.UI;
using battle;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.town;
using scene.audio;
using scene.transitions;

namespace prefabs {
/// <summary>
/// The "halloweenBoss" window: the boss's army on its sector and the attack on it, fought in the
/// Halloween town.
/// </summary>
public class HalloweenBossPage : Page {
    public Text txtUnitNum;
    public UnitImage[] unitImages;

    private Map.BossSector _sector;

    private void OnEnable() {
        Map.Changed += OnMapChanged;
    }

    private void OnDisable() {
        Map.Changed -= OnMapChanged;
    }

    /// <summary>
    /// The window closes once the boss's sector is gone from the map.
    /// </summary>
    private void OnMapChanged() {
        _sector = Models.map.GetHalloweenBossSector();
        if(_sector == null) {
            Close();
            return;
        }
        txtUnitNum.text = UnitImage.SetAvailability(unitImages, _sector.units).ToString("N0");
    }

    public override string GetTitle() {
        return Models.i18n.Get("HalloweenEvent.bossSector.bossName");
    }

    /// <summary>
    /// A battle already running against the boss is shown instead of a new set-up.
    /// </summary>
    public void OnStartBattleClick() {
        Sound.BUTTON.Play();
        if(_sector.IsBattleActive()) {
            new GetBattleInfo(_sector.GetActiveBattle().battleID).Run(result => {
                Transitions.FadeTo(new HalloweenTownController.BattlePlayState(result));
            });
            return;
        }
        BattleTargetModel target = new BattleTargetModel(_sector.sectorID, new NpcProfile("scarecrow"), _sector.units, _sector.positions, "default");
        Transitions.FadeTo(new HalloweenTownController.BattleStartState(target));
    }
}
}
