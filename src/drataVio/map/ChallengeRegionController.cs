/*
 * Tints its map region with the challenge colour on load and opens the challenge fullscreen view
 * when clicked.
 */
using UnityEngine;

namespace drataVio.map {
	public class ChallengeRegionController : MonoBehaviour {
		public Region region;

		void Awake() {
			region.SetColor(MapColors.challengeRegion);
		}

		public void HandleClick() {
			prefabs.Fullscreen.Show("challenge");
		}
	}
}
