/*
 * Draws an avatar preview from the slot-to-item map chosen on the avatar page, turning it into the
 * per-slot id array that the base class draws from.
 */
using static drataVio.models.Constants;
using scene;
using drataVio.models;
using System.Collections.Generic;

namespace prefabs.profile
{
	public class PreviewImageController : AbstractAvatarImage
	{
		public UnityEngine.UI.Image horse;

		public void SetData(Dictionary<string, AvatarItem> actives)
		{
			// Nine entries indexed by AvatarItemSlot; a slot without an active item keeps 0.
			var arr = new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };

			AvatarItem item;

			// same order as wired in prefab
			arr[(int)AvatarItemSlot.horse] = actives.TryGetValue("horse", out item) ? item.id : 0;
			arr[(int)AvatarItemSlot.avatar] = actives.TryGetValue("avatar", out item) ? item.id : 0;
			arr[(int)AvatarItemSlot.clothes] = actives.TryGetValue("clothes", out item) ? item.id : 0;
			arr[(int)AvatarItemSlot.head] = actives.TryGetValue("head", out item) ? item.id : 0;
			arr[(int)AvatarItemSlot.beard] = actives.TryGetValue("beard", out item) ? item.id : 0;
			arr[(int)AvatarItemSlot.badge] = actives.TryGetValue("badge", out item) ? item.id : 0;

			// The sex of the horse item, not of the avatar, chooses the male or female position
			// set for every layer.
			var horseInfo = Models.con.avatarItems[arr[(int)AvatarItemSlot.horse]];
			var positions = horseInfo.sex == "male" ? AvatarItemPositions.male : AvatarItemPositions.female;

			// The horse is placed and drawn here; SetAllPositions and SetAllImages handle the
			// other layers.
			horse.rectTransform.anchoredPosition = positions.horse;
			horse.sprite = ResourceHolder.avatarItemsNamed[arr[(int)AvatarItemSlot.horse]];

			SetAllPositions(positions);
			SetAllImages(arr);
		}
	}
}
