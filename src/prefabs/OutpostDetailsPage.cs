/*
 * Shows an outpost sector's defending units, money loot and remaining time, and starts a battle
 * against a fixed NPC gang. SetData stores the sector, and each Map.Changed looks it up again by
 * ID in Models.map.outpostSectors. If the sector has disappeared the page shows an error and
 * closes. If a battle is active it jumps to that battle instead. Otherwise it refreshes the units,
 * loot and countdown, and the window hides when the countdown ends.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using drataVio.models.profiles;
using scene;
using System.Linq;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using scene.transitions;
using drataVio.town;

namespace prefabs {
    public class OutpostDetailsPage : Page {
        public ResourceEntity money;
        public Text countdown;

        public Text _txtUnitNum;
        public UnitImage[] unitImages;

        private Map.OutpostSector _sector;

        private TimerController.Timer _timer;

        private void OnEnable() {
            Map.Changed += OnMapChanged;
        }
        /// <summary>
        /// Unsubscribes and drops the countdown so no tick updates a disabled page.
        /// </summary>
        private void OnDisable() {
            Map.Changed -= OnMapChanged;
            if (_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        public void SetData(Map.OutpostSector sector) {
            _sector = sector;
        }

        public void OnMapChanged() {
            // The sector is found again by ID because a map update may replace the sector objects.
            // SetData must have been called first, since the old sector's ID is read here.
            _sector = Models.map.outpostSectors.FirstOrDefault(x => x.sectorID == _sector.sectorID);
            if (_sector == null) {
                Dialog.Error(Models.i18n.Get("outpostSector.alreadyLiberated"));
                Close();
                return;
            }
            if (_sector.IsBattleActive()) {
                Controllers.battle.ShowBattlePlay(_sector.GetActiveBattle().battleID);
                return;
            }

            int armyUnits = UnitImage.SetAvailability(unitImages, _sector.units);
            _txtUnitNum.text = armyUnits.ToString("N0");

            Ware loot = _sector.GetSectorLoot();
            money.SetValue(loot.money);

            // Removes the previous countdown so repeated map changes do not stack timers on the
            // same text.
            if (_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            // Shows the remaining time immediately rather than waiting for the first tick.
            countdown.text = Utilities.FormatTime(_sector.dtEnd - App.ServerNow);
            _timer = TimerController.RegisterTimer(_sector.dtEnd, OnCountdownTick, 1, OnCountdownEnd);
        }

        void OnCountdownTick(double remaining) {
            countdown.text = Utilities.FormatTime(remaining);
        }

        void OnCountdownEnd() {
            Window.Hide();
        }

        public void OnStartBattleClick() {
            Sound.BUTTON.Play();
            // Outpost battles are always against the same NPC profile with the "default" skin.
            var opponentProfile = new NpcProfile("wildBunchGang");
            battle.BattleTargetModel battle = new battle.BattleTargetModel(_sector.sectorID, opponentProfile, _sector.units, _sector.positions, "default");
            Transitions.FadeTo(new OutpostTownController.BattleStartState(battle));
        }

        public override string GetTitle() {
            return Models.i18n.Get("outpostSector.title");
        }
    }
}
