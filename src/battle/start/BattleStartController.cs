/*
 * Drives the attack set-up screen. SetData spawns the target's units on their defense positions
 * and fills the name plates. Taps on start positions, found by a raycast in Update, open a unit
 * page whose submit places, resizes, replaces or removes the player's unit there, and then the
 * counters and start button are refreshed. StartBattle sends the placed units, their positions and
 * the active boosters, then replaces this screen with the battle play. The placed units are kept
 * by battleController, which this class queries rather than holding its own list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using prefabs;
using scene;
using scene.audio;
using scene.transitions;

namespace battle.start
{
	/// <summary>
	/// The attack set-up: shows the target's units on their positions, lets the player place units
	/// on the start positions and pick boosters, then starts the battle and goes on to its play.
	/// </summary>
	public class BattleStartController : MonoBehaviour
	{
		public ABattleController battleController;
		public StartPositionController[] positions;
		public PositionController[] opponentPositions;
		public Transform defaultShootAtPoint;
		public BattlePartyOverlayController ownNamePlate;
		public BattlePartyOverlayController opponentNamePlate;

		public Button startButton;
		public BoosterController booster;

		public UnitUiController unitUiAttackerPrefab;
		public UnitUiController unitUiDefenderPrefab;

		private BattleTargetModel _target;
		private Vector2 _touchStartPos;

		private void Awake()
		{
			// Positions are paired by index with Models.con.battlePositions and defensePositions.
			for (int i = 0, count = positions.Length; i < count; i++)
			{
				positions[i].SetData(this, Models.con.battlePositions[i]);
			}
			for (int i = 0, count = opponentPositions.Length; i < count; i++)
			{
				// The index a position gets here is the one that _target.positions maps each unit
				// type to when opponent units are placed.
				opponentPositions[i].SetData(Models.con.defensePositions[i]);
			}
		}

		public void SetData(BattleTargetModel target)
		{
			_target = target;
			ownNamePlate.SetData(Models.user, 0);
			// The opponent plate gets the sum of the target's unit amounts and the own plate 0;
			// the own counters are then filled by UpdateUiComponents.
			opponentNamePlate.SetData(target.profile, target.units.Values.Sum());
			foreach (var position in positions)
			{
				position.ShowBonusPlate();
			}
			PlaceOpponentUnits();
			UpdateUiComponents();
		}

		private void PlaceOpponentUnits()
		{
			var prefabType = battleController.GetUnitPrefabType(_target.sectorID, _target.profile, true);
			// Only types with a positive amount are spawned; each runs to the defense position its
			// type maps to and turns toward the battle spawn point on arrival.
			foreach (var unit in _target.units.Where(e => e.Value > 0))
			{
				var unitModel = new UnitModel(BattlePartyType.OPPONENT, unit.Key, unit.Value);
				var unitController = battleController.PlaceDefenseUnit(prefabType, unitModel);
				unitController.RunToPosition(opponentPositions[_target.positions[unit.Key]]).Then(() => {
					unitController.TurnTo(battleController.battleSpawnPoint.transform);
				}).Done();
				unitController.RotateUiToCamera(battleController.view.GetCamera());
				var ui = unitController.SetDisplayUi(unitUiDefenderPrefab);
				ui.ShowAmount();
				ui.ShowSmallInfo();
				ui.SetData(unitModel);
				ui.SetSkin(_target.skin);
			}
		}

		private void UpdateUiComponents()
		{
			// The own plate's fields are reused: start shows units available, losses shows units
			// placed, current shows the rest. With 500 available and 120 placed they read 500, 120
			// and 380, and the start button is enabled because 120 > 0.
			var unitCount = battleController.battleUnits.Sum(e => e.model.amount);
			var maxUnits = UnitClass.BATTLE.GetUnitCount();
			ownNamePlate.start.text = maxUnits.ToString("N0");
			ownNamePlate.losses.text = unitCount.ToString("N0");
			ownNamePlate.current.text = (maxUnits - unitCount).ToString("N0");
			startButton.interactable = unitCount > 0;
		}

		public void OpenBattleStartUnitPage(StartPositionController position)
		{
			if (UnitClass.BATTLE.GetUnitCount() <= 0)
			{
				Dialog.Error(Models.i18n.Get("errNoBattleUnits"), null);
				return;
			}

			var unitController = battleController.GetBattleUnitByPosition(position);
			// An empty position may only be edited while some unlocked type is not yet placed; an
			// occupied one always may.
			var canProceed = unitController != null || Models.con.battleUnits.Any(e => !IsTypeAssigned(e.type) && e.IsUnlocked());
			if (!canProceed)
			{
				return;
			}

			// Units placed anywhere, this position included, count against the limit: 500
			// available with 300 placed leaves 200, and an occupied position still opens at 0 so
			// its unit can be changed or removed.
			var maxUnits = UnitClass.BATTLE.GetUnitCount() - battleController.battleUnits.Sum(e => e.model.amount);
			if (maxUnits <= 0 && unitController == null)
			{
				return;
			}

			Window.Show<BattleStartUnitPage>("battleStartUnit", page => page.SetData(this, position, unitController, maxUnits));
		}

		public void OnUnitPageSubmit(StartPositionController positionController, string unitType, int unitNumber)
		{
			SetUnitToPosition(positionController, unitType, unitNumber);
			UpdateUiComponents();
		}

		private void SetUnitToPosition(StartPositionController positionController, string unitType, int unitNumber)
		{
			// An amount of 0 removes any unit here, the same type only changes the amount, another
			// type replaces the unit, and 0 on an empty position does nothing.
			var unitController = battleController.GetBattleUnitByPosition(positionController);
			if (unitController != null)
			{
				if (unitNumber == 0)
				{
					battleController.RemoveBattleUnit(unitController);
					positionController.ShowBonusPlate();
					return;
				}

				if (unitController.model.type == unitType)
				{
					// The existing controller and its display are kept; only the model's amount
					// changes.
					unitController.model.amount = unitNumber;
					return;
				}

				battleController.RemoveBattleUnit(unitController);
				positionController.ShowBonusPlate();
			}

			if (unitNumber == 0)
			{
				return;
			}

			var unitModel = new UnitModel(BattlePartyType.OWN, unitType, unitNumber);
			var unit = battleController.PlaceBattleUnit(ABattleController.UnitPrefabType.ATTACKER, unitModel);
			unit.RunToPosition(positionController).Then(() => {
				unit.TurnTo(defaultShootAtPoint);
			}).Done();
			positionController.HideBonusPlate();
			unit.RotateUiToCamera(battleController.view.GetCamera());
			var ui = unit.SetDisplayUi(unitUiAttackerPrefab);
			ui.ShowAmount();
			ui.ShowFullInfo();
			ui.SetData(unitModel, UnitClass.BATTLE.GetUnitCount());
			ui.SetSkin(Models.user.currentSkin);
		}

		public bool IsTypeAssigned(string unitType)
		{
			return battleController.IsBattleUnitAssigned(unitType);
		}

		public void OnStartBattleClick()
		{
			Sound.BUTTON.Play();
			StartBattle();
		}

		private void StartBattle()
		{
			var units = battleController.battleUnits;
			if (units.Count == 0)
			{
				return;
			}

			var defender = _target.profile as IUserProfile;
			// Both dictionaries are keyed by unit type, so ToDictionary throws if two placed units
			// share a type; a defender profile that is not an IUserProfile is sent as user 0.
			new StartBattle(
				new ActionButton(startButton),
				_target.sectorID,
				units.ToDictionary(e => e.model.type, e => e.model.amount),
				units.ToDictionary(e => e.model.type, e => e.position.con.position),
				booster.GetActiveBoosters(),
				defender != null ? defender.userID : 0,
				_target.originalBattleID
			).Run(result => {
				// Replacing the start keeps its units for the play and makes back leave the battle.
				Transitions.PanReplace(Controllers.battle.GetBattlePlay(result));
			});
		}

		void Update()
		{
			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
			{
				_touchStartPos = Input.GetTouch(0).position;
			}
			else if (Utilities.IsNonUIClick())
			{
				// A non-UI click within 100 pixels of where the touch began counts as a tap, so
				// drags over the scene do not select a position.
				if (Vector2.Distance(_touchStartPos, Input.GetTouch(0).position) < 100)
				{
					ProcessTouch(Input.GetTouch(0).position);
				}
			}
		}

		static void ProcessTouch(Vector2 pos)
		{
			// Only colliders tagged battlePosition hit within 1000 units along the main camera's
			// ray react, passing the tap to their StartPositionController.
			Ray r = Camera.main.ScreenPointToRay(pos);
			RaycastHit h;
			if (Physics.Raycast(r, out h, 1000f))
			{
				if (h.transform.CompareTag("battlePosition"))
				{
					h.transform.GetComponent<StartPositionController>().OnClick();
				}
			}
		}
	}
}
