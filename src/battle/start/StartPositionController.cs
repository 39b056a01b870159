/*
 * Shows a start position's bonus as a "+N%" plate and forwards taps to the battle start
 * controller. SetData must run first, because it stores the controller that OnClick and OnDisable
 * use. It also subscribes to the camera's ready event, which OnDisable removes again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace battle.start
{
	/// <summary>
	/// A start position that shows its bonus percentage plate and forwards taps to the battle start
	/// controller.
	/// </summary>
	public class StartPositionController : PositionController
	{
		public GameObject bonusPlate;
		public Text bonusText;

		private BattleStartController _controller;

		public void SetData(BattleStartController controller, drataVio.models.Constants.UnitPosition position)
		{
			base.SetData(position);
			_controller = controller;
			bonusPlate.SetActive(true);
			bonusText.text = "+" + position.effectValue + "%";

			controller.battleController.view.GetCamera().OnCameraReady += OnCameraReady;
		}

		void OnDisable()
		{
			_controller.battleController.view.GetCamera().OnCameraReady -= OnCameraReady;
		}

		void OnCameraReady(Camera camera)
		{
			// Copying the camera's rotation keeps the plate facing the view.
			bonusPlate.transform.rotation = camera.transform.rotation;
		}

		public void ShowBonusPlate()
		{
			bonusPlate.SetActive(true);
		}

		public void HideBonusPlate()
		{
			bonusPlate.SetActive(false);
		}

		public void OnClick()
		{
			_controller.OpenBattleStartUnitPage(this);
		}
	}
}
