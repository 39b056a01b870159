/*
 * Displays one region medal by id with its localized region title and map image, and dims it to a
 * quarter of full opacity while it is locked.
 */
using drataVio.models;
using scene;

namespace prefabs.profile
{
	public class Medal : UnityEngine.MonoBehaviour
	{
		public UnityEngine.UI.Image image;
		public UnityEngine.UI.Text title;

		public int medalID { get; private set; }

		public void SetData(int medalID)
		{
			this.medalID = medalID;
			this.title.text = Models.i18n.Get("map.region." + medalID);
			this.image.sprite = ResourceHolder.mapImagesNamed[medalID];
		}

		public void Unlocked(bool unlocked)
		{
			// Needs a CanvasGroup on the same object.
			GetComponent<UnityEngine.CanvasGroup>().alpha = unlocked ? 1 : 0.25f;
		}
	}
}
