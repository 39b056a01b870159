/*
 * Shows a medal's map image by medal id, taken from the same table that Medal uses.
 */
using scene;

namespace prefabs.profile
{
	public class ProfileMedal : UnityEngine.MonoBehaviour
	{
		public UnityEngine.UI.Image image;

		public void SetData(int medalID)
		{
			image.sprite = ResourceHolder.mapImagesNamed[medalID];
		}
	}
}
