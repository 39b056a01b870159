/*
 * Keeps a button and a counter in step with the town's "next" list. On each town change the button
 * shows only when the list is non-empty, and the text shows its count; nothing refreshes on enable
 * unless Refresh is called.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class NextlistToggler : MonoBehaviour {
		public Button _buttonNextlist;
		public Text _nextItemCount;

		void OnEnable () {
			Town.Changed += OnTownChanged;
		}
		void OnDisable () {
			Town.Changed -= OnTownChanged;
		}
		void OnTownChanged () {
			Refresh();
		}

		public void Refresh () {
			_buttonNextlist.gameObject.SetActive(Models.town.next.Count > 0);
			_nextItemCount.text = Models.town.next.Count.ToString();
		}
	}
}
