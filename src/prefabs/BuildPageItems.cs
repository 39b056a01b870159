/*
 * Binds each build item to the town building keyed by its GameObject name when the page is
 * enabled, and unbinds them all when it is disabled.
 */
#pragma warning disable 0649
using UnityEngine;
using drataVio.models;

namespace prefabs {
	public class BuildPageItems : MonoBehaviour {
		public BuildItem[] buildItems;
		private bool _initialized;

		private void OnEnable() {
			foreach (BuildItem item in buildItems) {
				item.Init(Models.town.buildings[item.gameObject.name]);
			}
			_initialized = true;
		}

		private void OnDisable() {
			// DeInit runs only after OnEnable has finished binding every item.
			if (!_initialized) {
				return;
			}
			foreach (BuildItem item in buildItems) {
				item.DeInit();
			}
		}
	}
}
