using drataVio.models;

namespace prefabs {
	/// <summary>
	/// The units window; each BarracksRecruit row in it recruits one unit class.
	/// </summary>
	public class Barracks : Page {
		public override string GetTitle() {
			return Models.i18n.Get("building.barracks.name");
		}
	}
}
