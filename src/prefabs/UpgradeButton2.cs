/*
 * Wraps an upgrade button, exposing its interactable flag and switching between a default look and
 * a coin look.
 */
using drataVio.core;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class UpgradeButton2 : MonoBehaviour {

		private static readonly Color _defaultColor = new Color32(0x00, 0xaa, 0x3d, 0xff);
		private static readonly Color _coinColor = new Color32(0xde, 0x88, 0x00, 0xff);

		public Button button;
		public Image image;
		public Text label;
		public bool interactable {
			get { return button.interactable; }
			set { button.interactable = value; }
		}

		/// <summary>
		/// The text is written only when it changes.
		/// </summary>
		public void SetLabel(string labelText) {
			if (labelText != label.text) {
				label.text = labelText;
			}
		}

		/// <summary>
		/// An optional child named coins is shown only for the COINS style. The image color follows
		/// the style and is likewise assigned only on change.
		/// </summary>
		public void SetStyle(Style style) {
			var coins = transform.Find("coins");
			if (coins) coins.SetActive(style == Style.COINS);

			var color = style == Style.DEFAULT ? _defaultColor : _coinColor;
			if (color != image.color) {
				image.color = color;
			}
		}

		public enum Style {
			DEFAULT,
			COINS
		}
	}
}
