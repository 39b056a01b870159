/*
 * Draws a profile's avatar from its encoded image string, with the same horse-based positioning
 * that the preview image uses.
 */
using drataVio.models.profiles;
using scene;
using drataVio.models;

namespace prefabs.profile
{
	public class ProfileImage : AbstractAvatarImage
	{
		public UnityEngine.UI.Image horse;

		public void SetData(IUserProfile profile)
		{
			// parseAvatarString yields item ids indexed by AvatarItemSlot, like the array built in
			// PreviewImageController.
			var arr = parseAvatarString(profile.image);
			var horseInfo = Models.con.avatarItems[arr[(int)AvatarItemSlot.horse]];
			var positions = horseInfo.sex == "male" ? AvatarItemPositions.male : AvatarItemPositions.female;

			horse.rectTransform.anchoredPosition = positions.horse;
			horse.sprite = ResourceHolder.avatarItemsNamed[arr[(int)AvatarItemSlot.horse]];

			SetAllPositions(positions);
			SetAllImages(arr);
		}
	}
}
