/*
 * Shows a map sector's defenders and loot in five resources, starts a battle against a fixed NPC
 * gang, and offers a paid opponent change. SetData stores only the sector ID, and every
 * Map.Changed reloads the sector from Models.map.sectors. A liberated sector closes the page with
 * an error. An active battle jumps to its playback. Otherwise the page refreshes the switch
 * button, the units and the loot.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using scene;
using scene.audio;
using scene.transitions;
using drataVio.town;

namespace prefabs {
	public class SectorDetailsPage : Page {
		public ResourceEntity money;		
		public ResourceEntity cattle;
		public ResourceEntity gold;
		public ResourceEntity fur;
		public ResourceEntity wood;

        public Button btnChangeOpponent;
		public GameObject btnChangeOpponentDisabled;

		public Text txtUnitNum;

		public UnitImage[] unitImages;	

		/// <summary>
		/// Used directly as an index into Models.map.sectors, so it must be a valid position there.
		/// </summary>
		int _sectorID;

		Map.Sector _sector;

		public void SetData(int sectorID) {
			_sectorID = sectorID;
		}
		
		void OnEnable() {
            Map.Changed += OnMapChanged;
		}
		
		void OnDisable() {
            Map.Changed -= OnMapChanged;
		}

		public void OnMapChanged() {
			_sector = Models.map.sectors[_sectorID];
			// The liberation check comes before the battle check, so a liberated sector always
			// closes the page.
			if (_sector.isLiberated) {
				Dialog.Error(Models.i18n.Get("townMap.alreadyLiberated"));
				Close();
				return;
			}
			if (_sector.IsBattleActive()) {
				Controllers.battle.ShowBattlePlay(_sector.GetActiveBattle().battleID);
				return;
			}

			// When switching is not allowed, the button is made non-interactable and a separate
			// disabled overlay is shown.
			bool maySwitchOpponent = _sector.MaySwitchOpponent();
			btnChangeOpponent.interactable = maySwitchOpponent;
			btnChangeOpponentDisabled.SetActive(!maySwitchOpponent);

			int armyUnits = UnitImage.SetAvailability(unitImages, _sector.units);
            txtUnitNum.text = armyUnits.ToString("N0");

			Ware loot = _sector.GetSectorLoot();
			money.SetValue(loot.money);
			cattle.SetValue(loot.cattle);
			gold.SetValue(loot.gold);
			fur.SetValue(loot.fur);
			wood.SetValue(loot.wood);
		}
		
		public void OnStartBattleClick() {
			var opponentProfile = new NpcProfile("wildBunchGang");
			// The battle always uses the NPC "wildBunchGang" profile and the "default" skin.
			battle.BattleTargetModel battle = new battle.BattleTargetModel(_sector.sectorID, opponentProfile, _sector.units, _sector.positions, "default");
			Transitions.FadeTo(new NpcTownController.BattleStartState(battle));

		}
		
		public void OnChangeOpponentClick() {
			Sound.BUTTON.Play();
			// The price charged and the price shown in the text both come from sectorChangeCoins.
			Dialog.ConfirmBuy(
				Models.con.game.sectorChangeCoins, 
				new ChangeOpponent(new ActionButton(btnChangeOpponent), _sectorID),
				Models.i18n.Get("map.change.title"), 
				Models.i18n.Get("map.change.text", "coins", Models.con.game.sectorChangeCoins.ToString("N0")));
		}

		public override string GetTitle() {
			return Models.i18n.Get("liberateSectorTitle");
		}
	}
}
