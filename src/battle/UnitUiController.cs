/*
 * Shows a unit's count as two sliders, a number and a type icon, with small and full layouts. One
 * SetData scales the sliders to the model's starting amount and listens to DamageEvent, adding a
 * staggered, fading damage label for each hit. The other scales them to a given maximum and
 * listens to AmountChanged. OnDisable removes whichever subscription the two flags record.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;

namespace battle
{
	public class UnitUiController : MonoBehaviour
	{
		public Color opponentIconColor;
		public Color ownIconColor;

		public GameObject smallContainer;
		public GameObject fullContainer;
		public Slider sliderSmall;
		public Image sliderFillSmall;
		public Image skinIconFull;

		public Slider sliderFull;
		public Image sliderFillFull;
		public Image skinIconSmall;
		public Image typeIcon;
		public Text count;

		public Animator uiAnimator;

		public GameObject damageContainer;
		public GameObject damagePrefab;

		private UnitModel _model;

		/// <summary>
		/// These flags record which model event is subscribed, so OnDisable removes only that one.
		/// </summary>
		private bool _damageEvent = false;
		private bool _amountChanged = false;

		void OnDisable()
		{
			if (_damageEvent)
			{
				_model.DamageEvent -= OnDamageEvent;
				_damageEvent = false;
			}
			if (_amountChanged)
			{
				_model.AmountChanged -= OnUnitAmountChanged;
				_amountChanged = false;
			}
		}

		public void SetData (UnitModel model) {
			this._model = model;

			var unit = Models.con.units[model.type];
			typeIcon.sprite = unit.typeIcon;
			typeIcon.color = _model.partyType == BattlePartyType.OPPONENT ? opponentIconColor : ownIconColor;

			sliderSmall.minValue = 0f;
			sliderSmall.maxValue = model.startAmount;

			sliderFull.minValue = 0f;
			sliderFull.maxValue = model.startAmount;

			UpdateAmountValue ();

			model.DamageEvent += OnDamageEvent;
			_damageEvent = true;
		}

		/// <summary>
		/// Slider range comes from the caller rather than the starting amount; the defense screen
		/// passes the total defense capacity.
		/// </summary>
		public void SetData (UnitModel model, int maxUnits) {
			this._model = model;

			sliderSmall.minValue = 0f;
			sliderSmall.maxValue = maxUnits;
			sliderSmall.value = _model.amount;

			sliderFull.minValue = 0f;
			sliderFull.maxValue = maxUnits;
			sliderFull.value = _model.amount;

			count.text = _model.amount.ToString();

			var unit = Models.con.units[_model.type];
			typeIcon.sprite = unit.typeIcon;
			typeIcon.color = _model.partyType == BattlePartyType.OPPONENT ? opponentIconColor : ownIconColor;

			model.AmountChanged += OnUnitAmountChanged;
			_amountChanged = true;
		}

		/// <summary>
		/// Sets both sliders and the count text straight from the event's new amount.
		/// </summary>
		void OnUnitAmountChanged (object sender, UnitModel.UnitModelAmountEvent e)
		{
			sliderSmall.value = e.newAmount;
			sliderFull.value = e.newAmount;
			count.text = e.newAmount.ToString();
		}

		/// <summary>
		/// Refreshes the count, destroys labels whose fade has finished (alpha 0), then adds a
		/// label for this hit.
		/// </summary>
		void OnDamageEvent (drataVio.models.Constants.Unit origin, int damage) {

			UpdateAmountValue ();

			//remove old invisible damage object
			foreach (var child in damageContainer.Children ().ToList())
			{
				if (child.GetComponent<CanvasGroup>().alpha == 0)
				{
					Destroy(child);
				}
			}
			var o = damageContainer.AddInstance (damagePrefab).GetComponent<UnitUiDamage> ();
			o.SetData (origin, damage);

			// Each still-present label staggers the new one by 500 ms; with two labels already
			// there the new one waits 1 second. Faded labels are destroyed only at the frame's end,
			// so they are not counted.
			StartCoroutine (FadeOutDamage (o, 500 * (damageContainer.Children().Count(c => c.GetComponent<CanvasGroup>().alpha != 0) - 1)));
		}

		/// <summary>
		/// Keeps the label hidden during its delay, then wiggles the amount display, shows the
		/// label and starts its fade.
		/// </summary>
		IEnumerator FadeOutDamage (UnitUiDamage damageUi, int waitForMillis) {
			damageUi.SetActive (false);
			yield return new WaitForSeconds (waitForMillis * .001f);
			uiAnimator.SetTrigger ("WiggleAmount");
			damageUi.SetActive (true);
			damageUi.FadeOut ();
		}

		/// <summary>
		/// At zero the sliders are hidden instead of set. The fill colour moves from red to green
		/// with the remaining fraction; for example, 5 of 20 is a quarter of the way to green.
		/// </summary>
		private void UpdateAmountValue()
		{
			if (_model.amount == 0) {
				sliderSmall.SetActive(false);
				sliderFull.SetActive(false);
			} else {

				sliderSmall.value = _model.amount;
				sliderFull.value = _model.amount;
			}


			count.text = _model.amount.ToString ();

			sliderFillSmall.color = Color.Lerp (Color.red, Color.green, (float)_model.amount / _model.startAmount);
			sliderFillFull.color = Color.Lerp (Color.red, Color.green, (float)_model.amount / _model.startAmount);
		}

		public void ShowFullInfo () {
			smallContainer.SetActive (false);
			fullContainer.SetActive (true);
		}

		public void ShowSmallInfo () {
			smallContainer.SetActive (true);
			fullContainer.SetActive (false);
		}

		/// <summary>
		/// Hides both layouts, which is what the death handler relies on.
		/// </summary>
		public void HideAllInfo () {
			smallContainer.SetActive (false);
			fullContainer.SetActive (false);
		}

		public void HideAmount () {
			count.SetActive (false);
		}

		public void ShowAmount () {
			count.SetActive (true);
		}

		/// <summary>
		/// A null, empty or "default" skin leaves the skin icons as they are.
		/// </summary>
		public void SetSkin (string skin) {
			if (string.IsNullOrEmpty(skin) || skin == "default") {
				return;
			}

			skinIconSmall.SetActive (true);
			skinIconFull.SetActive (true);
			skinIconSmall.sprite = scene.ResourceHolder.skinIconsNamed [skin];
			skinIconFull.sprite = scene.ResourceHolder.skinIconsNamed [skin];
		}
	}
}
