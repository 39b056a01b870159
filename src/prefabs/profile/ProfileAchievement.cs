/*
 * Shows an achievement's icon on this object's Image, looked up by achievement id.
 */
using scene;

namespace prefabs.profile
{
	public class ProfileAchievement : UnityEngine.MonoBehaviour
	{

		public void SetData(int acvID, int stage)
		{
			GetComponent<UnityEngine.UI.Image>().sprite = ResourceHolder.achievementsNamed[acvID];
		}
	}
}
