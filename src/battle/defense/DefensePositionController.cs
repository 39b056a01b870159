/*
 * A defense slot that shows its bonus percentage on a plate and forwards clicks to its
 * BattleDefenseController. The plate's rotation is matched to the battle camera once the camera
 * reports it is ready.
 */
using UnityEngine;
using UnityEngine.UI;

namespace battle.defense
{
	public class DefensePositionController : PositionController
	{
		public GameObject bonusPlate;
		public Text bonusText;

		private BattleDefenseController _controller;

		/// <summary>
		/// Example: effectValue 15 shows "+15%". The camera subscription made here is removed in
		/// OnDisable.
		/// </summary>
		public void SetData(BattleDefenseController controller, drataVio.models.Constants.UnitPosition position)
		{
			base.SetData(position);
			this._controller = controller;
			bonusPlate.SetActive (true);
			bonusText.text = "+" + position.effectValue + "%";

			controller.battleController.view.GetCamera().OnCameraReady += OnCameraReady;
		}

		void OnDisable()
		{
			_controller.battleController.view.GetCamera().OnCameraReady -= OnCameraReady;
		}

		void OnCameraReady(Camera camera)
		{
			bonusPlate.transform.rotation = camera.transform.rotation;
		}

		public void ShowBonusPlate() {
			bonusPlate.SetActive (true);
		}

		public void HideBonusPlate() {
			bonusPlate.SetActive (false);
		}

		public void OnClick () {
			_controller.OpenBattleDefenceUnitPage (this);
		}
	}
}
