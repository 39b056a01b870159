/*
 * Drives the avatar editor page. It keeps the user's saved outfit for each sex plus an editable
 * active set keyed by slot, and keeps the cart, item grid, detail box, buttons and preview in step
 * with that set. RefreshUser loads the saved items and derives a counterpart outfit for the other
 * sex. SelectItem, ResetItems and ChangeAvatar edit the active set, and each edit goes through
 * Refresh, which recomputes the cart as the difference from the originals of the active avatar's
 * sex. OnBuyAndSaveClick submits every active item id, directly when free or through a purchase
 * confirmation otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.tutorial;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace prefabs.profile
{
    public class AvatarPageController : MonoBehaviour, IProfilePage
    {

        public PreviewImageController previewImage;
        
        public GameObject buttonBackToProfile;
        public GameObject buttonBackToBuild;
        public Text userCoins;

        public GameObject avatarChangeContainer;
        public GameObject avatarBuildContainer;

        public AvatarChangeController avatarChange;
        public ItemBoxController itemBox;
        public CartItemListController cartItemList;
        public GameObject itemDetailBox;
        public GameObject priceBox;
        public Text itemTitle;
        public Text itemPrice;
        public UpgradeButton2 buyAndSaveButton;
        public Button resetButton;

        public ProfilePagesController _parent;

        /// <summary>
        /// Slots that must always hold an item. Deselecting an item in one of these slots restores
        /// the original item instead of leaving the slot empty.
        /// </summary>
        private static readonly HashSet<string> NOT_REMOVEABLE_SLOTS = new HashSet<string> { "avatar", "clothes" };
        /// <summary>
        /// Slots compared by EqualItems. "avatar" is absent because RefreshButtons checks the
        /// avatar separately against _originalAvatar.
        /// </summary>
        private static readonly string[] slots = { "horse", "clothes", "head", "beard", "badge" } ;
        /// <summary>
        /// The edited outfit, keyed by slot name. It starts empty, so only the first RefreshUser
        /// fills it from the saved items.
        /// </summary>
        private Dictionary<string, AvatarItem> _actives = new Dictionary<string, AvatarItem>();
        private AvatarItem _originalAvatar;
        /// <summary>
        /// Points at _maleOriginals or _femaleOriginals, whichever matches the active avatar's sex.
        /// Refresh reassigns it on every call.
        /// </summary>
        private Dictionary<string, AvatarItem> _originals;
        private Dictionary<string, AvatarItem> _maleOriginals;
        private Dictionary<string, AvatarItem> _femaleOriginals;

        void OnEnable()
        {
            itemBox.Init();
        }

        public void RefreshUser()
        {
            Feedback.AddTutorialStep(Tutorial.AvatarStep()).Show();
            userCoins.text = Models.user.coin.ToString("N0");

            var userItems = new Dictionary<string, AvatarItem>();
            // Only ids whose flag is true become the saved outfit. Two such items in one slot make
            // Add throw.
            foreach (var itemID in Models.user.avatarItems.Where(e => e.Value).Select(e => e.Key))
            {
                var item = Models.con.avatarItems[itemID];
                userItems.Add(item.slot, item);
            }
            var userOtherSex = new Dictionary<string, AvatarItem>();
            foreach (var item in userItems.Values)
            {
                // A counterpart is sought among every id the user holds, whatever its flag. Unlike
                // the change controller's search, buyability is not checked here.
                var candidate = findUserCandidate(item);
                if (candidate != null)
                {
                    userOtherSex.Add(candidate.slot, candidate);
                }
            }
            // The saved set must contain an "avatar" entry; otherwise the indexer throws here.
            _originalAvatar = userItems["avatar"];
            if (userItems["avatar"].sex == "male")
            {
                _maleOriginals = userItems;
                _femaleOriginals = userOtherSex;
            }
            else
            {
                _maleOriginals = userOtherSex;
                _femaleOriginals = userItems;
            }
            // only if actives are not initalized, at the next user refresh, unsaved avatar is preserved
            if (_actives.Count == 0)
            {
                // Copied so that later edits to _actives leave the saved outfit untouched.
                _actives = new Dictionary<string, AvatarItem>(userItems);
            }
            Refresh();
        }

        private void Refresh(AvatarItem itemToShow = null)
        {
            if (_actives["avatar"].sex == "male")
            {
                _originals = _maleOriginals;
            }
            else
            {
                _originals = _femaleOriginals;
            }
            // Except compares slot-item pairs, so the cart holds every slot whose active item
            // differs from the original, including the avatar slot.
            cartItemList.Refresh(_actives
                .Except(_originals)
                .ToDictionary(e => e.Key, e => e.Value));
            itemBox.Refresh(_actives);
            ShowItemDetails(itemToShow);
            RefreshButtons();
            previewImage.SetData(_actives);
        }

        /// <summary>
        /// Returns the other sex's item with the same slot and slotID, else the first item of that
        /// slot found, else null.
        /// </summary>
        private AvatarItem findUserCandidate(AvatarItem item)
        {
            var fewerCand = new List<AvatarItem>();
            foreach (var v in Models.user.avatarItems.Keys.Select(id => Models.con.avatarItems[id]))
            {
                if (v.sex == item.sex || v.slot != item.slot) continue;
                if (v.slotID == item.slotID) return v;
                fewerCand.Add(v);
            }
            return fewerCand.FirstOrDefault();
        }

        /// <summary>
        /// Works as a toggle. Clicking the active head item removes the head slot, while clicking
        /// the active clothes item restores the original clothes. Any other item replaces the
        /// slot's current item and has its details shown.
        /// </summary>
        public void SelectItem(AvatarItem item)
        {
            AvatarItem prevItem;
            if (_actives.TryGetValue(item.slot, out prevItem) && prevItem.id == item.id)
            {
                if (NOT_REMOVEABLE_SLOTS.Contains(item.slot))
                {
                    _actives[item.slot] = _originals[item.slot];
                }
                else
                {
                    _actives.Remove(item.slot);
                }
                // deselect item
                Refresh();
            }
            else
            {
                // select new item
                _actives[item.slot] = item;
                Refresh(item);
            }
        }

        public void DeactivateItem(AvatarItem item)
        {
            // The cart only lists active items, so passing one through the SelectItem toggle
            // removes it or reverts it to the original.
            SelectItem(item);
        }

        /// <summary>
        /// A missing slot counts as id 0. For example, one set without a beard and another with
        /// beard 5 are unequal.
        /// </summary>
        private static bool EqualItems(Dictionary<string, AvatarItem> items1, Dictionary<string, AvatarItem> items2)
        {
            foreach (var slot in slots)
            {
                AvatarItem item1, item2;
                items1.TryGetValue(slot, out item1);
                items2.TryGetValue(slot, out item2);
                var id1 = item1 == null ? 0 : item1.id;
                var id2 = item2 == null ? 0 : item2.id;
                if (id1 != id2)
                {
                    return false;
                }
            }
            return true;
        }

        private void RefreshButtons()
        {
            // Changing only the avatar shows the save button but not reset, because ResetItems
            // keeps the chosen avatar.
            var changedAvatar = _actives["avatar"].id != _originalAvatar.id;
            var changedItems = !EqualItems(_actives, _originals);
            buyAndSaveButton.SetActive(changedAvatar || changedItems);
            resetButton.SetActive(changedItems);
            if (!changedAvatar && !changedItems)
            {
                return;
            }
            // When cost is positive, the label shows the price in thousands-separated form.
            var cost = GetCartCoins();
            if (cost > 0)
            {
                buyAndSaveButton.SetStyle(UpgradeButton2.Style.COINS);
                buyAndSaveButton.SetLabel(Models.i18n.Get("avatar.buyAndSave2", "price", cost.ToString("N0")));
            }
            else
            {
                buyAndSaveButton.SetStyle(UpgradeButton2.Style.DEFAULT);
                buyAndSaveButton.SetLabel(Models.i18n.Get("save"));
            }
        }

        /// <summary>
        /// With null the detail box is hidden. The price row appears only for a positive user
        /// price.
        /// </summary>
        private void ShowItemDetails(AvatarItem item)
        {
            if (item == null)
            {
                itemDetailBox.SetActive(false);
                return;
            }
            itemDetailBox.SetActive(true);
            itemTitle.text = item.name;
            var price = item.GetUserPrice();
            if (price > 0)
            {
                priceBox.SetActive(true);
                itemPrice.text = price.ToString("N0");
            }
            else
            {
                priceBox.SetActive(false);
            }
        }

        public void OnResetItemsClick()
        {
            Sound.BUTTON.Play();
            ResetItems();
        }

        private void ResetItems()
        {
            var avatar = _actives["avatar"];
            // Restores the originals of the current avatar's sex, then puts back the chosen
            // avatar, so only the items are reset.
            _actives = new Dictionary<string, AvatarItem>(_originals);
            _actives["avatar"] = avatar;
            Refresh();
        }

        public void OnBuyAndSaveClick()
        {
            Sound.BUTTON.Play();
            // The ids include the avatar, and cost is the same total shown on the button.
            var itemIDs = _actives.Select(e => e.Value.id).ToArray();
            var cost = GetCartCoins();
            if (cost == 0)
            {
                // nothing to buy, just save
                new SetAvatarItems(new ActionButton(buyAndSaveButton), itemIDs, cost)
                    .Run(res =>
                    {
                        // After a free save, the user's new image is copied into the local group
                        // member entry.
                        if (Models.user.hasGroup)
                        {
                            Models.group.members[Models.user.userID].image = Models.user.image;
                        }
                    });
                return;
            }
            // When the set costs coins, the same save action runs through the purchase
            // confirmation dialog.
            Dialog.ConfirmBuy(
                cost,
                new SetAvatarItems(new ActionButton(buyAndSaveButton), itemIDs, cost)
            );
        }

        private int GetCartCoins()
        {
            // Sums GetUserPrice over every active item, the avatar included.
            return _actives.Values.Sum(v => v.GetUserPrice());
        }

        public void ShowAvatarBuild()
        {
            avatarChangeContainer.SetActive(false);
            buttonBackToBuild.SetActive(false);
            avatarBuildContainer.SetActive(true);
            buttonBackToProfile.SetActive(true);
        }

        public void ChangeAvatar(Dictionary<string, AvatarItem> newActives)
        {
            ShowAvatarBuild();
            // Adopts the dictionary built by AvatarChangeController, which already holds the new
            // avatar and that sex's outfit.
            _actives = newActives;
            Refresh();
        }

        public void RefreshGroup()
        {
        }

        public void OnBackToProfileClick()
        {
            Sound.BUTTON.Play();

            _parent.ShowProfile();
        }
        public void OnBackToBuildClick()
        {
            Sound.BUTTON.Play();

            ShowAvatarBuild();
        }

        public void OnChangeAvatarClick()
        {
            Sound.BUTTON.Play();

            avatarBuildContainer.SetActive(false);
            buttonBackToProfile.SetActive(false);
            avatarChangeContainer.SetActive(true);
            buttonBackToBuild.SetActive(true);
            // Passes the live active set; SetData reads it to build its own outfit dictionaries.
            avatarChange.SetData(_actives);
        }
    }
}
