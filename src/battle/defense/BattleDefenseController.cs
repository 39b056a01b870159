/*
 * Runs the defense setup screen. It places the town's stored defense units on their slots and lets
 * a tapped slot open a unit page. It then applies the page's result by placing, resizing or
 * removing units. Town and booster change events rebuild or recheck the screen. The save image
 * shows only while placed units, their slots and the boosters all match the stored state, and
 * saving runs a SetTownDefense action with the layout and the active boosters.
 */
using System;
using System.Linq;
using prefabs;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;

namespace battle.defense
{
	public class BattleDefenseController : MonoBehaviour
	{
		public ABattleController battleController;
		public DefensePositionController[] positions;
		public Transform defaultShootAtPoint;
		public BattlePartyOverlayController ownNamePlate;

		public Button saveButton;
		public GameObject saveStateImage;
		public BoosterController booster;

		public UnitUiController unitUiDefenderPrefab;

		/// <summary>
		/// Pairs each scene slot with the configured position at the same index.
		/// </summary>
		private void Awake()
		{
			for (int i = 0, count = positions.Length; i < count; i++)
			{
				var position = Models.con.defensePositions[i];
				positions[i].SetData(this, position);
			}
		}

		/// <summary>
		/// Where the current touch began; a release within 100 pixels counts as a tap.
		/// </summary>
		private Vector2 _touchStartPos;
		/// <summary>
		/// The event handlers ignore calls while this is false.
		/// </summary>
		private bool _enabled;

		void OnEnable()
		{
			InitPositions();
			UpdateUiComponents();
			UpdateSaveState();
			_enabled = false;
			Town.Changed += OnTownChange;
			BoosterButtonController.Changed += OnBoosterChanged;
			_enabled = true;
		}

		void OnDisable()
		{
			Town.Changed -= OnTownChange;
			BoosterButtonController.Changed -= OnBoosterChanged;
		}

		void OnTownChange()
		{
			if (!_enabled)
			{
				return;
			}
			InitPositions();
			UpdateUiComponents();
			UpdateSaveState();
		}

		void OnBoosterChanged()
		{
			if (!_enabled)
			{
				return;
			}
			UpdateSaveState();
		}

		private void UpdateSaveState()
		{
			saveStateImage.SetActive(!UnitsDirty() && !booster.dirty);
		}

		/// <summary>
		/// Dirty if any placed unit's count or slot differs from the town's stored values. It is
		/// also dirty if the number of stored types with a count above zero differs from the number
		/// of placed units, as after removing a type.
		/// </summary>
		private bool UnitsDirty()
		{
			foreach (var unit in battleController.defenseUnits)
			{
				if (unit.model.amount != Models.town.defenseUnits[unit.model.type])
				{
					return true;
				}

				if (unit.position.con.position != Models.town.defensePositions[unit.model.type])
				{
					return true;
				}
			}
			return Models.town.GetDefenseUnits().Count(e => e.Value > 0) != battleController.defenseUnits.Count;
		}

		/// <summary>
		/// Puts each stored type on its stored slot; SetUnitToPosition reuses, resizes or replaces
		/// whatever already stands there.
		/// </summary>
		private void InitPositions()
		{
			ownNamePlate.SetData(Models.user, 0);

			var defenseUnits = Models.town.GetDefenseUnits();
			foreach (var defenseUnit in defenseUnits)
			{
				SetUnitToPosition(positions[Models.town.defensePositions[defenseUnit.Key]], defenseUnit.Key, defenseUnit.Value);
			}
		}

		/// <summary>
		/// Example: capacity 100 with 60 placed shows 100, 60 and 40 on the plate. The save button
		/// is visible only while at least one unit is placed.
		/// </summary>
		private void UpdateUiComponents()
		{
			var unitCount = battleController.defenseUnits.Sum(e => e.model.amount);
			var maxDefense = UnitClass.DEFENSE.GetUnitCount();
			ownNamePlate.start.text = maxDefense.ToString("N0");
			ownNamePlate.losses.text = unitCount.ToString("N0");
			ownNamePlate.current.text = (maxDefense - unitCount).ToString("N0");
			saveButton.SetActive(unitCount > 0);
		}

		/// <summary>
		/// Opens the page only if there is defense capacity and the slot is occupied or some
		/// unlocked type is still unassigned.
		/// </summary>
		public void OpenBattleDefenceUnitPage(DefensePositionController position) {

			if (UnitClass.DEFENSE.GetUnitCount() <= 0)
			{
				Dialog.Error(Models.i18n.Get("errNoDefenseUnits"), null);
				return;
			}

			var unitController = battleController.GetDefenseUnitByPosition(position);

			var canProceed = unitController != null;

			foreach (var unit in Models.con.defenseUnits)
			{
				if (!IsTypeAssigned(unit.type) && unit.IsUnlocked())
				{
					canProceed = true;
					break;
				}
			}

			if(!canProceed)
			{
				return;
			}

			// maxUnits is the capacity minus every placed unit, e.g. 100 - 60 = 40. An empty slot
			// with nothing left is ignored, but an occupied one still opens so its unit can be
			// reduced or removed.
			var unitCount = battleController.defenseUnits.Sum(e => e.model.amount);
			var maxUnits = UnitClass.DEFENSE.GetUnitCount() - unitCount;
			if(maxUnits <= 0 && unitController == null)
				return;

			Window.Show<BattleDefenseUnitPage>("battleDefenseUnit", page => page.SetData(this, position, unitController, maxUnits));
		}

		public void OnUnitPageSubmit (DefensePositionController positionController, string unitType, int unitNumber) {
			SetUnitToPosition (positionController, unitType, unitNumber);
			UpdateUiComponents ();
			UpdateSaveState();
		}

		/// <summary>
		/// Zero removes the slot's unit and shows the bonus plate. The same type only updates the
		/// amount, which the UI picks up through AmountChanged. A different type removes the old
		/// unit and places a new one, which runs to the slot and then faces defaultShootAtPoint.
		/// </summary>
		private void SetUnitToPosition(DefensePositionController positionController, string unitType, int unitNumber)
		{
			var unitController = battleController.GetDefenseUnitByPosition (positionController);
			if (unitController != null)
			{
				if (unitNumber == 0) {
					battleController.RemoveDefenseUnit (unitController);
					positionController.ShowBonusPlate ();
					return;
				}

				if (unitController.model.type == unitType) {
					unitController.model.amount = unitNumber;
					return;
				}

				battleController.RemoveDefenseUnit(unitController);
				positionController.ShowBonusPlate();

			  unitController = null;
			}

			if (unitNumber == 0)
			{
				return;
			}

			var unitModel = new UnitModel(BattlePartyType.OWN, unitType, unitNumber);

			unitController = battleController.PlaceDefenseUnit(ABattleController.UnitPrefabType.DEFENDER, unitModel);
			unitController.RunToPosition(positionController).Then(() => {
				unitController.TurnTo(defaultShootAtPoint);
			}).Done();
			positionController.HideBonusPlate();
			unitController.RotateUiToCamera(battleController.view.GetCamera());
			var ui = unitController.SetDisplayUi(unitUiDefenderPrefab);
			ui.ShowAmount();
			ui.ShowFullInfo();
			ui.SetData(unitModel, UnitClass.DEFENSE.GetUnitCount());
			ui.SetSkin(Models.user.currentSkin);
		}

		public void OnSaveDefenseClick() {
			Sound.BUTTON.Play ();
			SetTownDefense ();
		}

		/// <summary>
		/// Does nothing when no units are placed or nothing changed. The payload is keyed by unit
		/// type, which ToDictionary needs to be unique across placed units.
		/// </summary>
		private void SetTownDefense()
		{
			if(battleController.defenseUnits.Count == 0) {
				return;
			}

			if (!UnitsDirty() && !booster.dirty)
			{
				return;
			}

			var boosters = booster.GetActiveBoosters();

			new SetTownDefense(new ActionButton(saveButton), battleController.defenseUnits.ToDictionary(e => e.model.type, e => e.model.amount), battleController.defenseUnits.ToDictionary(e => e.model.type, e => e.position.con.position), boosters).Run();
		}

		/// <summary>
		/// Records where a touch begins; a click that Utilities.IsNonUIClick reports within 100
		/// pixels of that point is handled as a tap.
		/// </summary>
		void Update() {
			if (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began) {
				_touchStartPos = Input.GetTouch (0).position;

			} else if (Utilities.IsNonUIClick()) {
				if (Vector2.Distance (_touchStartPos, Input.GetTouch (0).position) < 100) {
					ProcessTouch (Input.GetTouch (0).position);
				}
			}
		}

		/// <summary>
		/// Casts a ray up to 1000 units from the main camera; only hits tagged "battlePosition" are
		/// forwarded to that slot's OnClick.
		/// </summary>
		static void ProcessTouch (Vector2 pos) {
			Ray r = Camera.main.ScreenPointToRay (pos);
			RaycastHit h;
			if (Physics.Raycast (r, out h, 1000f)) {
				if (h.transform.CompareTag ("battlePosition")) {
					h.transform.GetComponent<DefensePositionController> ().OnClick ();
				}
			}
		}

		public bool IsTypeAssigned(string unitType)
		{
			return battleController.IsDefenseUnitAssigned(unitType);
		}
	}
}
