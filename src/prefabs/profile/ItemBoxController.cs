/*
 * Lists avatar items for the avatar page and updates whether each is owned and active. Init
 * rebuilds the item views through a pool between Mark and Trim. Refresh then walks the pooled
 * views, so Init must run before Refresh.
 */
using static drataVio.models.Constants;
using drataVio.models;
using drataVio.core;
using System.Linq;
using System.Collections.Generic;

namespace prefabs.profile
{
	public class ItemBoxController : UnityEngine.MonoBehaviour
	{
		public AvatarPageController pageController;
		public AvatarItemController avatarItemPrefab;
		public UnityEngine.GameObject avatarItemContainer;

		private GOPool<AvatarItemController> _itemPool;
		private static readonly Dictionary<string, int> slotOrder = new Dictionary<string, int>() { { "horse", 1 }, { "clothes", 2 }, { "head", 3 }, { "beard", 4 }, { "badge", 5 } };

		public void Init()
		{
			if (_itemPool == null) _itemPool = GOPool.Create<AvatarItemController>(avatarItemPrefab);

			// Keeps items outside the "avatar" slot that are buyable or already owned, ordered by
			// sex, then slotOrder, then slotID; an item whose slot is not in slotOrder throws
			// KeyNotFoundException.
			var items =
				from v in Models.con.avatarItems.Values
				where v.slot != "avatar"
				where v.IsBuyable() || Models.user.avatarItems.ContainsKey(v.id)
				orderby v.sex, slotOrder[v.slot], v.slotID
				select v;

			_itemPool.Mark();

			foreach (var item in items)
			{
				_itemPool.AddTo(avatarItemContainer).Init(pageController, item);
			}

			_itemPool.Trim();
		}

		public void Refresh(Dictionary<string, AvatarItem> actives)
		{
			// actives must hold an "avatar" entry, because its sex decides which gendered items
			// are hidden; items with sex "none" stay visible for either sex.
			var userSex = actives["avatar"].sex;

			foreach (var itemController in _itemPool)
			{
				var item = itemController.item;

				if (item.sex != "none" && item.sex != userSex)
				{
					itemController.Hide();
					continue;
				}

				bool owned = Models.user.avatarItems.ContainsKey(item.id);
				AvatarItem active;
				// An item counts as active only when it is the item currently set for its slot.
				var isActive = actives.TryGetValue(item.slot, out active) && active.id == item.id;

				itemController.Show(owned, isActive);
			}
		}
	}
}
