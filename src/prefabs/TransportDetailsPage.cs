/*
 * Shows a transport sector's defenders and money loot and starts a battle against a fixed NPC
 * gang. SetData stores the sector, and each Map.Changed re-finds it by ID in
 * Models.map.transportSectors. If the sector is gone the page shows an error and closes. If a
 * battle is active it jumps to that battle. Otherwise it refreshes the units and loot.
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
    public class TransportDetailsPage : Page {
        public ResourceEntity money;

        public Text _txtUnitNum;
        public UnitImage[] unitImages;

        private Map.TransportSector _sector;

        public void SetData(Map.TransportSector sector) {
            _sector = sector;
        }

        private void OnEnable() {
            Map.Changed += OnMapChanged;
        }
        private void OnDisable() {
            Map.Changed -= OnMapChanged;
        }

        public void OnMapChanged() {
            // The lookup is by ID because the map may hold new sector objects. SetData must run
            // before the first map change.
            _sector = Models.map.transportSectors.FirstOrDefault(x => x.sectorID == _sector.sectorID);
            if (_sector == null) {
                Dialog.Error(Models.i18n.Get("transportSector.alreadyLiberated"));
                Close();
                return;
            }
            if (_sector.IsBattleActive()) {
                Controllers.battle.ShowBattlePlay(_sector.GetActiveBattle().battleID);
                return;
            }

            // Dims the missing unit types and shows the total number of defenders.
            int armyUnits = UnitImage.SetAvailability(unitImages, _sector.units);
            _txtUnitNum.text = armyUnits.ToString("N0");

            Ware loot = _sector.GetSectorLoot();
            money.SetValue(loot.money);
        }

        public void OnStartBattleClick() {
            Sound.BUTTON.Play();
            // Transport battles always use the same NPC profile and the "default" skin.
            var opponentProfile = new NpcProfile("wildBunchGang");
            battle.BattleTargetModel battle = new battle.BattleTargetModel(_sector.sectorID, opponentProfile, _sector.units, _sector.positions, "default");
            Transitions.FadeTo(new TransportTownController.BattleStartState(battle));
        }

        public override string GetTitle() {
            return Models.i18n.Get("transportSector.title");
        }
    }
}
