/*
 * Lets the player pick a unit count on a slider and recruits that many of the class's first unit.
 * Every slider move or town change recomputes the costs, the build time and the coins owed for
 * missing wares. When coins are owed, the recruit goes through a buy confirmation; otherwise it
 * goes straight through RecruitUnits. After a recruit the slider returns to zero.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	/// <summary>
	/// Recruits units of one class ("battle" or "defense"): num of the class's first unit, for num
	/// times its costs and duration, paid with coins where the town lacks the wares.
	/// </summary>
	public class BarracksRecruit : MonoBehaviour {
		public string unitClass = "battle";

		public Text title;
		public Text unitCount;
		public Text nextCount;
		public Slider slider;
		public Text num;
		public UpgradeResource money;
		public UpgradeResource time;
		public UpgradeButton2 recruitButton;

		UnitClass _clazz;
		Ware _costs;
		int _coins;

		void OnEnable() {
			_clazz = UnitClass.FromString(unitClass);
			Town.Changed += OnTownChanged;
			// Starting at zero leaves the recruit button disabled until a count is picked.
			slider.value = 0;
			OnTownChanged();
		}

		void OnDisable() {
			Town.Changed -= OnTownChanged;
		}

		void OnTownChanged() {
			title.text = _clazz.GetTitle();
			unitCount.text = _clazz.GetUnitCount().ToString("N0") + " | " + _clazz.GetMaxUnitCount().ToString("N0");
			nextCount.text = _clazz.GetNextUnitCount().ToString("N0");
			slider.maxValue = _clazz.GetRecruitableUnitCount();
			// Recomputes the costs, since the town's wares may have changed even when the slider
			// did not move.
			OnSliderChange();
		}

		public void OnSliderChange() {
			int n = (int)slider.value;
			Constants.Unit unit = _clazz.GetFirstUnit();
			num.text = n.ToString("N0");
			_costs = unit.costs * n;
			// For example, 4 units at 50 money cost 200. With 120 in stock, 80 are missing, which
			// at 40 money per hour is 2 hours, or 6 coins when resetAllTrainingCoins is 30.
			_coins = BuyAndStart.GetCoinsForCost(_costs);
			money.SetValues(_costs.money, Models.town.wares.money);
			time.SetBuildingTime((int)(unit.GetDuration() * n));
			recruitButton.SetStyle(_coins > 0 ? UpgradeButton2.Style.COINS : UpgradeButton2.Style.DEFAULT);
			recruitButton.SetLabel(Models.i18n.Get("barracks.recruit"));
			recruitButton.interactable = n > 0;
		}

		public void OnRecruitClick() {
			if (!recruitButton.interactable) return;
			Sound.BUTTON.Play();
			int n = (int)slider.value;
			if (_coins > 0) {
				int moneyDiff = _costs.money - Models.town.wares.money;
				string message = Models.i18n.Get("buyAndStart.units.resources", "num", moneyDiff.ToString("N0"));
				message += "\n" + Models.i18n.Get("buy.confirm.text", "price", _coins.ToString("N0"));
				Dialog.ConfirmBuy(
					_coins,
					new BuyAndStartUnits(new ActionButton(recruitButton), _clazz, n, _coins).SetOnSuccess(OnRecruited),
					Models.i18n.Get("buyAndStart.units.title"),
					message);
			} else {
				new RecruitUnits(new ActionButton(recruitButton), _clazz, n).Run(OnRecruited);
			}
		}

		void OnRecruited(DefaultResult result) {
			slider.value = 0;
			OnSliderChange();
		}
	}
}
