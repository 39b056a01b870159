/*
 * Outpost region: unlocked once the user's iteration exceeds its ID (iteration 4 unlocks region 3,
 * not 4), with its ware type taken from a matching transport, else "fur".
 */
using drataVio.models;
using scene;
using System.Linq;
using UnityEngine;

namespace drataVio.map {
	public class OutpostRegionController : RegionController {

		public OutpostIcon outpostIcon;

		public bool isUnlockedOutpost {
			get {
				return Models.user.iteration > regionID;
			}
		}

		public string getOutpostType () {
			if (!isUnlockedOutpost)
				return "fur";

			var type = Models.map.transports.Values.Where (v => v.outpostID == regionID).Select (v => v.wareType).FirstOrDefault ();
			if (string.IsNullOrEmpty (type))
				return "fur";
			
			return type;
		}
	}
}
