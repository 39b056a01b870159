/*
 * Fills the page once, on Awake, with one decoration item for each decoration that has a price
 * other than -1 or is already owned.
 */
#pragma warning disable 0649
using System.Linq;
using drataVio.core;
using drataVio.models;
using UnityEngine;

namespace prefabs {
	public class DecorationPage : MonoBehaviour {
		public GameObject container;
		public DecorationItem prefab;

		private void Awake() {
			var decorations = Models.con.townDecorations.Values.Where(v => v.price != -1 || Models.user.townDecorationInventory.ContainsKey(v.id))
				.OrderBy(v => v.position == 4).ThenBy(v => v.position).ThenBy(v => v.id);
			foreach (Constants.TownDecoration decoration in decorations) {
				DecorationItem item = container.AddInstance(prefab);
				item.Init(decoration);
			}
		}
	}
}
