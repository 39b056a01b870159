using System.Collections.Generic;
using drataVio.core;
using static drataVio.models.Constants;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace prefabs.profile
{
    /// <summary>
    /// Keeps a fixed row per slot and reuses them instead of rebuilding the cart.
    /// </summary>
    public class CartItemListController : MonoBehaviour
    {
        private static readonly string[] slotOrder = { "horse", "clothes", "head", "beard", "badge" };

        public AvatarPageController pageController;
        public CartItemController cartItemPrefab;

        private Dictionary<string, CartItemController> _items = new Dictionary<string, CartItemController>();

        private void Awake()
        {
            // init in given order
            foreach (var slotKey in slotOrder)
            {
                var newItem = gameObject.AddInstance<CartItemController>(cartItemPrefab);
                newItem.Init(pageController);
                _items.Add(slotKey, newItem);
            }
        }

        public void Refresh(Dictionary<string, AvatarItem> newItems)
        {
            // each component handles it self if needed to refresh, so no need to recreate each component
            AvatarItem newItem;
            foreach (var e in _items)
            {
                // TryGetValue resets newItem to null on a miss, which hides that row.
                newItems.TryGetValue(e.Key, out newItem);
                e.Value.SetItem(newItem);
            }
        }

    }
}
