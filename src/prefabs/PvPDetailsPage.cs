/*
 * Shows a PvP duel opponent with their name, group, units and possible loot, and lets the player
 * start the duel or swap opponents. UpdateData copies the Duel fields and renders. Later user
 * changes re-render from those stored fields, so UpdateData must run before the first
 * User.Changed. Swapping opponents uses a free token if the player has one, otherwise a coin
 * purchase, and both paths feed the returned duel back into UpdateData.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using drataVio.models.profiles;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using scene.transitions;
using drataVio.town;

namespace prefabs {
	public class PvPDetailsPage : Page {
		/// <summary>
		/// Tints the change-opponent button: orange when the swap costs coins, blue when a free
		/// token is available.
		/// </summary>
		private static readonly Color BTN_COIN_COLOR = new Color32(222, 136, 0, 255);
		private static readonly Color BTN_FREE_COLOR = new Color32(1, 174, 223, 255);
		
		public ResourceEntity money;		
		public ResourceEntity cattle;
		public ResourceEntity gold;
		public ResourceEntity fur;
		public ResourceEntity wood;

		public Button btnStartBattle;
		
		public Button btnChangeOpponent;
		
		public Image imageChangeOpponent;

		public Logo _opponentLogo;
		public Text _txtOpponentName;
		public Text _txtOpponentGroupName;
		public Text PvPProtectionHint;

		public Text _txtUnitNum;
		public UnitImage[] unitImages;

		/// <summary>
		/// Fields holding the latest Duel. They are overwritten whenever the opponent is changed.
		/// </summary>
		IUserProfileable _opponent;
		Dictionary<string, int> _opponentUnits;
		Dictionary<string, int> _opponentPositions;
		Ware _loot;
		string _skin;

		void OnEnable() {
			// Adds and shows the PvP tutorial step on each enable.
			Feedback.AddTutorialStep(drataVio.tutorial.Tutorial.PVPStep()).Show();
			User.Changed += OnUserChanged;
		}

        void OnDisable() {
            User.Changed -= OnUserChanged;
		}

		void OnUserChanged() {
			UpdateView();
		}

		public void UpdateData(Duel data) {
			_opponent = data.opponent;
			_opponentUnits = data.units;
			_opponentPositions = data.positions;
			_loot = data.wares;
			_skin = data.skin;

			UpdateView();
		}

		void UpdateView() {
			// The hint is hidden first and shown only while the user holds a pvpProtection
			// duration item, so it disappears once protection ends.
			PvPProtectionHint.SetActive(false);
			if (Models.user.durationItems.ContainsKey("pvpProtection")) {
				PvPProtectionHint.text = Models.i18n.Get("pvpProtectionHintPre").Bold().Color("#C35F5F") + " " + Models.i18n.Get("pvpProtectionHint");
				PvPProtectionHint.SetActive(true);
			}
			
			_txtOpponentName.text = _opponent.name;
			
			if (_opponent.group != null) {
				_txtOpponentGroupName.text = _opponent.group.name;
			}
			// The group label is hidden for opponents without a group, and its text is only set
			// when a group exists.
			_txtOpponentGroupName.SetActive(_opponent.group != null);

			int armyUnits = UnitImage.SetAvailability(unitImages, _opponentUnits);
            _txtUnitNum.text = armyUnits.ToString("N0");

			// With no loot, the resource displays keep their previous values.
			if (_loot != null) {
				money.SetValue(_loot.money);
				cattle.SetValue(_loot.cattle);
				gold.SetValue(_loot.gold);
				fur.SetValue(_loot.fur);
				wood.SetValue(_loot.wood);
			}
			
			_opponentLogo.SetData(_opponent, true);
			
			imageChangeOpponent.color = Models.user.changeOpponentToken > 0 ? BTN_FREE_COLOR : BTN_COIN_COLOR;
		}

		public void OnStartBattleClick() {
			Sound.BUTTON.Play();
			
			// A duel is always fought on the fixed duel sector ID.
			battle.BattleTargetModel battle = new battle.BattleTargetModel(Constants.Sector.DUEL_SECTOR_ID, _opponent, _opponentUnits, _opponentPositions, _skin);
			Transitions.FadeAndPanTo(new TownController.BattleStartState(battle));
		}
		
		public void OnChangeOpponentClick() {
			Sound.BUTTON.Play();

			// With a token the swap is free and only needs a yes/no confirmation. Otherwise
			// ConfirmBuy charges duelChangeCoins.
			if (Models.user.changeOpponentToken > 0) {
				Dialog.YesNo(
					Models.i18n.Get("map.change.title"),
					Models.i18n.Get("map.changeFree.text", "tokens", Models.user.changeOpponentToken), 
					() =>
					{
						new ChangeDuelOpponentWithToken(new ActionButton(btnChangeOpponent)).Run(result =>
							{
								UpdateData(result.duel);
							});
					});
			} else {
				Dialog.ConfirmBuy(
					Models.con.game.duelChangeCoins,
					new ChangeDuelOpponent(new ActionButton(btnChangeOpponent))
						.SetOnSuccess(result => {
							UpdateData(result.duel);
						}),
					Models.i18n.Get("map.change.title"), 
					Models.i18n.Get("map.change.text", "coins", Models.con.game.duelChangeCoins.ToString("N0")));
			}
		}

		public override string GetTitle() {
			return Models.i18n.Get("duelTitle");
		}
	}
}
