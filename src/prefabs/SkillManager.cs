/*
 * Edits unit skill training on a draft copy of the town's training until it is saved. _training
 * holds the draft per unit type, cloned from Models.town.training; _freePoints is the points left
 * for the draft, and _baseFreePoints is the town's free count last seen. The arrow buttons move a
 * skill between its saved value and the configured maximum, spending or refunding free points.
 * Save sends the draft, revert restores it from the town, and the resets run actions whose
 * callbacks rebuild the draft. Town change events keep the point counts, the reset prices, the
 * save and reset buttons and the navigation list current.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using UnityEngine;
using UnityEngine.UI;
using actions = drataVio.core.actions;

namespace prefabs {
    public class SkillManager : MonoBehaviour {
    	public GameObject disabler;
    	public UnitDisplay unitDisplay;
        public TrainingUnit[] navigation;
        public Text freePoints;
        public CanvasGroup skills;
        public Button powerUp;
        public Text powerDisplay;
        public Button powerDown;
        public Button healthUp;
        public Text healthDisplay;
        public Button healthDown;
        public Button medEvacUp;
        public Text medEvacDisplay;
        public Button medEvacDown;
        public Button saveButton;
    	public UpgradeResource resetUnitCosts;
    	public UpgradeButton2 resetUnitButton;
        public UpgradeResource resetAllCosts;
    	public UpgradeButton2 resetAllButton;
    	public Text pointsHintCaption;

        /// <summary>
        /// Navigation entry of the unit being edited; it is redrawn with the draft values.
        /// </summary>
        TrainingUnit _navigationItem;
    	string _currentUnitType;
    	/// <summary>
    	/// The town's free points as of the last Town.Changed, used to tell gained points from
    	/// spent ones.
    	/// </summary>
    	int _baseFreePoints;
    	int _freePoints;
    	Dictionary<string,Town.UnitTraining> _training;

    	/// <summary>
    	/// Coin and money prices set by RefreshResetTexts and read by the reset click handlers.
    	/// </summary>
    	int _resetUnitCoins;
    	int _resetAllCoins;
    	int _resetUnitMoney;
    	int _resetAllMoney;

    	void Start () {
    		pointsHintCaption.text = Models.i18n.Get("training.points.hint", "building", Models.i18n.Get("building.shootingrange.name").Color("#01ADEF"));
    	}

    	void OnEnable () {
    		Town.Changed += OnTownChange;
    	}
    	void OnDisable () {
    		Town.Changed -= OnTownChange;
    	}
    	void OnTownChange () {
    		int freeTrainPoints = Models.town.trainingPointsFree;

    		// On the first change, or when the town's free points drop, the draft is thrown away
    		// and rebuilt from the town.
    		if((_training == null) || (freeTrainPoints < _baseFreePoints)) {
    			_freePoints = freeTrainPoints;
    			_baseFreePoints = freeTrainPoints;
    			CloneTownTraining();
    		} else if(freeTrainPoints > _baseFreePoints) {
    			// we have gained some while we weren't looking
    			_freePoints += (freeTrainPoints - _baseFreePoints);
    			// For example, with a base of 5, 2 points left in the draft and the town now at 7,
    			// the draft rises to 4 and the base becomes 7.
    			_baseFreePoints = freeTrainPoints;
    		}
    		RefreshFreePoints();
    		RefreshResetTexts();
    		RefreshDirtyDependentButtons();
    		RefreshNavigation();
    	}
    	void RefreshResetTexts () {
			double moneyPerHour = BuyAndStart.GetMoneyPerHour();

			// One unit's reset costs 4 hours of income and a reset of all units costs 10, both
			// rounded down; for example, 1,250.5 per hour gives 5,002 and 12,505.
			_resetUnitMoney = (int)System.Math.Floor(moneyPerHour * 4);
			_resetAllMoney = (int)System.Math.Floor(moneyPerHour * 10);

    		resetUnitCosts.SetValues(_resetUnitMoney, Models.town.wares.money);
    		resetUnitButton.SetStyle(UpgradeButton2.Style.DEFAULT);
    		resetUnitButton.SetLabel(Models.i18n.Get("resetTraining.unit"));
    		// A positive coin price sends the reset click through the purchase confirmation
    		// instead of running the reset at once.
    		_resetUnitCoins = BuyAndStart.GetCoinsForMoney(_resetUnitMoney);

    		resetAllCosts.SetValues(_resetAllMoney, Models.town.wares.money);
    		resetAllButton.SetStyle(UpgradeButton2.Style.DEFAULT);
    		resetAllButton.SetLabel(Models.i18n.Get("resetTraining.all"));
    		_resetAllCoins = BuyAndStart.GetCoinsForMoney(_resetAllMoney);
    	}
    	void CloneTownTraining () {
    		_training = new Dictionary<string, Town.UnitTraining>();
    		foreach(KeyValuePair<string,Town.UnitTraining> training in Models.town.training) {
    			// Each draft entry is a Clone of the town's entry, and IsTrainingModified and the
    			// dirty colours compare the two.
    			_training[training.Key] = training.Value.Clone();
    		}
    	}

    	public void Enable (TrainingUnit navItem) {
    		_navigationItem = navItem;
    		_currentUnitType = navItem.type;
    		disabler.SetActive(false);
    		// Needs a draft: _training is null until the first Town.Changed, and the indexer
    		// throws for a type that is missing from it.
    		unitDisplay.Enable(_currentUnitType, _training[_currentUnitType]);
    		skills.alpha = 1;
    		MakeButtonsInteractable(true);
    		RefreshUpDown();
    		RefreshDirtyDependentButtons();
    	}

    	/// <summary>
    	/// _currentUnitType is left set, so the single-unit reset buttons still follow the last
    	/// selected unit after this.
    	/// </summary>
    	public void Disable () {
    		disabler.SetActive(true);
    		skills.alpha = 0.4f;
    		unitDisplay.Disable();
    		powerDisplay.text = "--";
    		healthDisplay.text = "--";
    		medEvacDisplay.text = "--";
    		MakeButtonsInteractable(false);
    		RefreshDirtyDependentButtons();
    	}
    	void MakeButtonsInteractable (bool interactable) {
    		powerUp.interactable = interactable;
    		powerDown.interactable = interactable;
    		 healthUp.interactable = interactable;
    		healthDown.interactable = interactable;
    		 medEvacUp.interactable = interactable;
    		medEvacDown.interactable = interactable;
    	}
    	void RefreshFreePoints () {
    		freePoints.text = Models.i18n.Get("training.points.free", "points", _freePoints.ToString().Color("#00AA3D"));
    	}
    	void RefreshUpDown () {
    		// Until a unit has been selected there is nothing to show.
    		if(string.IsNullOrEmpty(_currentUnitType)) return;
            Town.UnitTraining training = _training[_currentUnitType];
			powerDisplay.text = training.power <= 0 ? "--" : "+" + training.power + "%";
			healthDisplay.text = training.health <= 0 ? "--" : "+" + training.health + "%";
		 	medEvacDisplay.text = training.medEvac <= 0 ? "--" : "+" + training.medEvac + "%";
    	}
    	void RefreshDisplay () {
    		RefreshUpDown();
    		RefreshUnitDisplays();
    		RefreshFreePoints();
    		RefreshDirtyDependentButtons();
    	}
    	void RefreshUnitDisplays () {
    		if(string.IsNullOrEmpty(_currentUnitType)) return;
            Town.UnitTraining training = _training[_currentUnitType];
            _navigationItem.Refresh(training);
    		unitDisplay.unit.Refresh(training);
    	}
    	void RefreshDirtyDependentButtons () {
    		// Save is enabled only while the draft differs from the town.
    		saveButton.interactable = IsTrainingModified();
    		bool hasTrainingPointsSpent = Models.town.HasTrainingPointsSpent();
			resetAllButton.SetActive(hasTrainingPointsSpent);
    		resetAllCosts.SetActive(hasTrainingPointsSpent);

    		// The single-unit reset is offered only when the selected unit's saved training holds
    		// points.
    		bool enable = !string.IsNullOrEmpty(_currentUnitType) && (Models.town.training[_currentUnitType].total > 0);
			resetUnitButton.SetActive(enable);
    		resetUnitCosts.SetActive(enable);
    	}
    	bool IsTrainingModified () {
    		// Before the first town change there is no draft; otherwise every town key must be
    		// present in the draft.
    		if(_training == null) return false;
    		foreach(KeyValuePair<string,Town.UnitTraining> training in Models.town.training) {
    			if(!training.Value.Equals(_training[training.Key])) return true;
    		}
    		return false;
    	}

    	void MaybeRefresh (int oldValue, int newValue) {
    		if(oldValue == newValue) return; // no change
    		// Raising a skill by 1 costs one point and lowering it refunds one, and a wrap refunds
    		// or charges the whole span it jumps.
    		_freePoints += (oldValue - newValue);
    		RefreshDisplay();
    	}

    	void Up (ref int value, int minValue, int maxValue) {
    		int oldValue = value;
    		int newValue = value;
    		// Up wraps back to the saved value when no points are left or the maximum is reached;
    		// for example, saved 2, maximum 5 and now at 5 goes to 2 and refunds 3.
    		if(_freePoints == 0 || oldValue == maxValue) {
    			newValue = minValue; // cycle to minimum
    		} else {
    			newValue++;
    		}
            value = newValue;
    		MaybeRefresh(oldValue, newValue);
    	}
    	void Down (ref int value, int minValue, int maxValue) {
    		int oldValue = value;
    		int newValue = value;
    		if(oldValue == minValue) {
    			// Down from the saved value jumps as high as the free points allow, capped at the
    			// maximum; for example, saved 2, 2 free and maximum 5 gives 4 and costs 2.
    			newValue = System.Math.Min(minValue + _freePoints, maxValue); // cycle to maximum
    		} else {
    			newValue--;
    		}
            value = newValue;
    		MaybeRefresh(oldValue, newValue);
    	}
    	/// <summary>
    	/// The town's saved value is passed as the minimum, so a skill cannot be lowered below what
    	/// is already saved.
    	/// </summary>
    	public void OnPowerUpClick () { scene.audio.Sound.BUTTON.Play();  Up(ref _training[_currentUnitType].power, Models.town.training[_currentUnitType].power, Models.con.game.maxSkillPower);    }
        public void OnPowerDownClick () { scene.audio.Sound.BUTTON.Play();  Down(ref _training[_currentUnitType].power, Models.town.training[_currentUnitType].power, Models.con.game.maxSkillPower); }
		public void OnHealthUpClick () { scene.audio.Sound.BUTTON.Play();  Up(ref _training[_currentUnitType].health, Models.town.training[_currentUnitType].health, Models.con.game.maxSkillHealth);    }
        public void OnHealthDownClick () { scene.audio.Sound.BUTTON.Play();  Down(ref _training[_currentUnitType].health, Models.town.training[_currentUnitType].health, Models.con.game.maxSkillHealth); }
		public void OnMedEvacUpClick () { scene.audio.Sound.BUTTON.Play();  Up(ref _training[_currentUnitType].medEvac, Models.town.training[_currentUnitType].medEvac, Models.con.game.maxSkillMedEvac); } 
        public void OnMedEvacDownClick () { scene.audio.Sound.BUTTON.Play();  Down(ref _training[_currentUnitType].medEvac, Models.town.training[_currentUnitType].medEvac, Models.con.game.maxSkillMedEvac); }

        public void OnRevertAllClick () { scene.audio.Sound.BUTTON.Play(); RevertAll(); }
    	public void RevertAll () {
    		int pointDiff = 0;
    		foreach(KeyValuePair<string, Town.UnitTraining> training in Models.town.training) {
    			// The sum over all units of draft total minus saved total is the points the draft
    			// has spent, and they are handed back.
    			pointDiff += (_training[training.Key].total - training.Value.total);
    			_training[training.Key] = training.Value.Clone();
    		}
    		_freePoints += pointDiff;
    		RefreshFreePoints();
    		RefreshDirtyDependentButtons();
    		// Clears the selection; the Training window also calls RevertAll when it closes.
    		Disable();
    		RefreshNavigation();
    	}
        void RefreshNavigation () {
        	foreach (TrainingUnit unit in navigation) {
                unit.Refresh(Models.town.training[unit.type]);
            }
        }

    	public void OnRevertUnitClick () {
    		scene.audio.Sound.BUTTON.Play();
    		Town.UnitTraining rollback = Models.town.training[_currentUnitType];
    		// The unit's spent points are refunded before its draft entry is replaced.
    		_freePoints += (_training[_currentUnitType].total - rollback.total);
			_training[_currentUnitType] = rollback.Clone();
    		RefreshDisplay();
    	}

    	void OnResetAllReturn (DefaultResult result) {
    		CloneTownTraining();
    		// No local edits are left, so the free points are the town's, which OnTownChange kept
    		// in _baseFreePoints.
    		_freePoints = _baseFreePoints;
    		RefreshDisplay();
    		RefreshNavigation();
    	}
        public void OnResetAllClick () {
        	scene.audio.Sound.BUTTON.Play();
        	// When the reset has a coin price the player confirms a purchase that shows the money
        	// gap and the coin cost; otherwise the reset runs at once. Both paths end in
        	// OnResetAllReturn.
        	if(_resetAllCoins > 0) {
	        	int moneyDiff = _resetAllMoney - Models.town.wares.money;
	        	string title = Models.i18n.Get("buyAndStart.training.title");
	        	string message = Models.i18n.Get("buyAndStart.training.resources", "num", moneyDiff.ToString("N0"));
	        	message += "\n" + Models.i18n.Get("buy.confirm.text", "price", _resetAllCoins.ToString("N0"));
	        	Dialog.ConfirmBuy<DefaultResult>(
	        		 _resetAllCoins,
	        		 new actions.BuyAndStartTrainingReset(new actions.ActionButton(resetAllButton), "all", _resetAllCoins).SetOnSuccess(OnResetAllReturn),
	        		 title,
	        		 message);
        	} else {
        		new BuyTrainingReset(new actions.ActionButton(resetAllButton), "all")
					.Run(OnResetAllReturn);
        	}
        }

    	void OnResetUnitReturn (DefaultResult result) {
    		// After a paid reset, only this unit is re-cloned; the points the reset returned were
    		// picked up by OnTownChange, so the free points are the town's less the edits still
    		// pending on the other units.
    		_training[_currentUnitType] = Models.town.training[_currentUnitType].Clone();
    		// For example, with 6 town points free and another unit holding 2 unsaved points, 4
    		// are left.
    		_freePoints = _baseFreePoints;
    		foreach(KeyValuePair<string,Town.UnitTraining> training in Models.town.training) {
    			_freePoints -= (_training[training.Key].total - training.Value.total);
    		}
    		RefreshDisplay();
    	}
        public void OnResetUnitClick () {
        	scene.audio.Sound.BUTTON.Play();
        	// Same choice as the reset of all units, but for the selected unit only, ending in
        	// OnResetUnitReturn.
        	if(_resetUnitCoins > 0) {
	        	int moneyDiff = _resetUnitMoney - Models.town.wares.money;
	        	string title = Models.i18n.Get("buyAndStart.training.title");
	        	string message = Models.i18n.Get("buyAndStart.training.resources", "num", moneyDiff.ToString("N0"));
	        	message += "\n" + Models.i18n.Get("buy.confirm.text", "price", _resetUnitCoins.ToString("N0"));
	        	Dialog.ConfirmBuy<DefaultResult>(
	        		_resetUnitCoins,
	        		new actions.BuyAndStartTrainingReset(new actions.ActionButton(resetUnitButton), _currentUnitType, _resetUnitCoins).SetOnSuccess(OnResetUnitReturn),
	        		title,
	        		 message);
        	} else {
        		new BuyTrainingReset(new actions.ActionButton(resetUnitButton), _currentUnitType)
					.Run(OnResetUnitReturn);
        	}
        }

        public void OnSaveButtonClick () {
            scene.audio.Sound.BUTTON.Play();
            // The callback only redraws the screen; the draft itself is rebuilt by OnTownChange if
            // the town's free points drop.
            new SetTraining(new actions.ActionButton(saveButton), _training).Run(delegate(DefaultResult ret) {
				RefreshDisplay();
				RefreshNavigation();
			});
        }
    }
}
