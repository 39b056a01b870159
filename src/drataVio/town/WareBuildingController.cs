/*
 * A building that also drives a wares icon, either for its stored production or for an unloading
 * transport.
 */
using drataVio.core;
using drataVio.models;

namespace drataVio.town
{
    public class WareBuildingController : BuildingController
    {
        public WaresIcon waresIcon;

        public void AdjustWaresIcon(string buildingType)
        {
            var resource = Models.con.buildings[buildingType].resource;
            var maxProduction = Models.town.maxProduction[resource];
            var buildingWares = Models.wares.buildings[buildingType];
            // Visible once stored wares exceed 1 percent of the resource's maximum production:
            // with a maximum of 500 it appears above 5.
            waresIcon.SetActive(buildingWares.wares > 0.01 * maxProduction);
            waresIcon.transform.localScale = UnityEngine.Vector3.one;

            waresIcon.AdjustRotation(buildingWares);
            waresIcon.AdjustColor(Models.town.wares[resource], Models.town.maxWares[resource]);
        }

		public void AdjustTransportIcon(string buildingType, models.Map.Transport transport) {
			waresIcon.SetActive (transport.IsUnloading());
			// Resets any scale that a click's disappear animation left behind.
			waresIcon.transform.localScale = UnityEngine.Vector3.one;

			waresIcon.AdjustColor (Models.town.wares [transport.wareType], Models.town.maxWares [transport.wareType]);
		}
    }
}
