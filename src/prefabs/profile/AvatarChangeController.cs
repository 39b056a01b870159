/*
 * Lets the user cycle through the avatar bases of both sexes while carrying the current outfit
 * across. SetData locates the active avatar in a list sorted by sex, then slot id, and builds a
 * matching outfit for the other sex from buyable items. The previous and next handlers wrap the
 * index around the list and preview the avatar plus that sex's outfit. The change handler sends
 * the same set to AvatarPageController.ChangeAvatar.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.models;
using static drataVio.models.Constants;
using scene.audio;
using UnityEngine;

namespace prefabs.profile
{
    public class AvatarChangeController : MonoBehaviour
    {
      
        public AvatarPageController controller;

        /// <summary>
        /// Sorted by the sex string, so all "female" entries come before "male" ones and cycling
        /// walks through one sex, then the other.
        /// </summary>
        private AvatarItem[] _allAvatars;
        private int _currentIndex;
        private Dictionary<string, AvatarItem> _maleItems;
        private Dictionary<string, AvatarItem> _femaleItems;

        private void Awake()
        {
            _allAvatars = Models.con.avatarItems.Values
                .Where(v => v.slot == "avatar")
                .OrderBy(v => v.sex)
                .ThenBy(v => v.slotID)
                .ToArray();
        }

        /// <summary>
        /// Runs Awake itself when the list is still null, covering a call made before Unity
        /// awakened this component. If the active avatar is not in the list, the index is -1: next
        /// moves it to 0, and previous wraps it to the last entry.
        /// </summary>
        public void SetData(Dictionary<string, AvatarItem> actives)
        {
            var activeAvatar = actives["avatar"];
            if (_allAvatars == null)
            {
                Awake();
            }
            _currentIndex = System.Array.FindIndex(_allAvatars, v => v.id == activeAvatar.id);

            // The outfit without its avatar entry. The avatar is added back on each preview, so
            // these stored dictionaries never hold that key.
            var activeSexItems = actives.Where(e => e.Value.slot != "avatar").ToDictionary(e => e.Key, e => e.Value);
            var otherSexItems = new Dictionary<string, AvatarItem>();
            foreach (var item in activeSexItems.Values)
            {
                var candidate = findAnyCandidate(item);
                if (candidate != null)
                {
                    otherSexItems.Add(candidate.slot, candidate);
                }
            }
            if (activeAvatar.sex == "male")
            {
                _maleItems = activeSexItems;
                _femaleItems = otherSexItems;
            }
            else
            {
                _femaleItems = activeSexItems;
                _maleItems = otherSexItems;
            }
        }

        /// <summary>
        /// Prefers the other sex's buyable item in the same slot with the same slotID. Failing
        /// that, it returns the first buyable item of that slot in enumeration order. If none
        /// exists it returns null, and that slot stays empty for the other sex.
        /// </summary>
        private AvatarItem findAnyCandidate(AvatarItem item)
        {
            var fewerCand = new List<AvatarItem>();
            foreach (var v in Models.con.avatarItems.Values)
            {
                if (v.sex == item.sex || v.slot != item.slot) continue;
                if (!v.IsBuyable()) continue;
                if (v.slotID == item.slotID) return v;
                fewerCand.Add(v);
            }
            return fewerCand.FirstOrDefault();
        }

        public void OnPreviousAvatarClick()
        {
            Sound.BUTTON.Play();

            _currentIndex--;
            if (_currentIndex < 0)
            {
                _currentIndex = _allAvatars.Length - 1;
            }
            UpdateAvatarPreview();
        }

        public void OnNextAvatarClick()
        {
            Sound.BUTTON.Play();

            _currentIndex++;
            if (_currentIndex >= _allAvatars.Length)
            {
                _currentIndex = 0;
            }
            UpdateAvatarPreview();
        }

        /// <summary>
        /// Copies the stored outfit before adding the avatar, so the stored outfits stay unchanged
        /// and later calls to Add never meet a duplicate "avatar" key.
        /// </summary>
        private void UpdateAvatarPreview()
        {
            var item = _allAvatars[_currentIndex];
            var set = new Dictionary<string, AvatarItem>(item.sex == "male" ? _maleItems : _femaleItems);
            set.Add("avatar", item);
            controller.previewImage.SetData(set);
        }

        /// <summary>
        /// The page adopts this new dictionary as its active set, so it never shares a dictionary
        /// with the stored outfits.
        /// </summary>
        public void OnAvatarChangeClick()
        {
            Sound.BUTTON.Play();

            var item = _allAvatars[_currentIndex];
            var set = new Dictionary<string, AvatarItem>(item.sex == "male" ? _maleItems : _femaleItems);
            set.Add("avatar", item);
            controller.ChangeAvatar(set);
        }
      
    }
}
