/*
 * Turns a dot-separated avatar string into integer item ids and applies them to five UI Image
 * layers, along with anchored positions for those layers. Subclasses call parseAvatarString first,
 * then pass the result to SetAllImages and one of the AvatarItemPositions presets to
 * SetAllPositions. Both setters remember their last input (_prevValues, _prevPositions), so
 * repeated calls only touch layers whose id or preset changed.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace prefabs.profile
{
    public abstract class AbstractAvatarImage : MonoBehaviour
    {
        /// <summary>
        /// Each member's number is the position of that layer's item id in the parsed array.
        /// Positions 0, 1, 7 and 8 are parsed but not read here.
        /// </summary>
        private enum Slot
        {
            avatar = 2,
            clothes = 3,
            head = 4,
            beard = 5,
            badge = 6
        }

        public Image avatar;
        public Image clothes;
        public Image head;
        public Image beard;
        public Image badge;

        /// <summary>
        /// Starts as the empty preset, so the first call with any other preset always applies. The
        /// check in SetAllPositions compares references, so only the same preset instance is
        /// skipped.
        /// </summary>
        private AvatarItemPositions _prevPositions = AvatarItemPositions.empty;
        /// <summary>
        /// One -1 per string component, so the first SetAllImages call sets every layer unless a
        /// parsed component is itself -1.
        /// </summary>
        private int[] _prevValues = { -1, -1, -1, -1, -1, -1, -1, -1, -1 };

        /// <summary>
        /// A null string, an empty part or a non-numeric part is rethrown as ArgumentException
        /// carrying the input. More than nine parts is accepted. Example: "1.1.7.12.0.0.3.0.0"
        /// yields avatar 7, clothes 12, head 0, beard 0, badge 3.
        /// </summary>
        protected int[] parseAvatarString(string avatarString)
        {
            int[] values;
            try
            {
                values = avatarString.Split('.').Select(int.Parse).ToArray();
            }
            catch (Exception e)
            {
                throw new ArgumentException("avatarString = " + avatarString + " cannot be parsed - " + e.Message);
            }
            if (values.Length < 9)
            {
                throw new ArgumentException("avatarString = " + avatarString + " doesn't have 9 components");
            }
            return values;
        }
        protected void SetAllPositions(AvatarItemPositions positions)
        {
            if (positions == _prevPositions)
            {
                return;
            }
            avatar.rectTransform.anchoredPosition = positions.avatar;
            clothes.rectTransform.anchoredPosition = positions.clothes;
            head.rectTransform.anchoredPosition = positions.head;
            beard.rectTransform.anchoredPosition = positions.beard;
            badge.rectTransform.anchoredPosition = positions.badge;
            _prevPositions = positions;
        }

        /// <summary>
        /// Avatar and clothes are required and throw on an id of 0 or less, while head, beard and
        /// badge are hidden instead. With the example above, head and beard are deactivated and
        /// badge shows sprite 3. _prevValues stores the caller's array itself, so later edits to
        /// that array change what the next call compares against.
        /// </summary>
        protected void SetAllImages(int[] values)
        {
            SetImage(ResourceHolder.avatarItemsNamed, avatar, values[(int)Slot.avatar], _prevValues[(int)Slot.avatar]);
            SetImage(ResourceHolder.avatarItemsNamed, clothes, values[(int)Slot.clothes], _prevValues[(int)Slot.clothes]);
            
            SetImageOptional(ResourceHolder.avatarItemsNamed, head, values[(int)Slot.head], _prevValues[(int)Slot.head]);
            SetImageOptional(ResourceHolder.avatarItemsNamed, beard, values[(int)Slot.beard], _prevValues[(int)Slot.beard]);
            SetImageOptional(ResourceHolder.avatarItemsNamed, badge, values[(int)Slot.badge], _prevValues[(int)Slot.badge]);
            _prevValues = values;
        }

        /// <summary>
        /// Returns early when the id matches the previous one. Otherwise it rejects ids of 0 or
        /// less before looking up the sprite in the bundle.
        /// </summary>
        protected void SetImage(ResourceHolder.Bundle<int, Sprite> bundle, Image image, int id, int prevId)
        {
            if (id == prevId)
            {
                return;
            }
            if (id <= 0)
            {
                throw new ArgumentException("id = " + id + " must be set for image = " + image.name);
            }
            image.sprite = bundle[id];
        }

        /// <summary>
        /// Uses the same change check, but an id of 0 or less deactivates the layer instead of
        /// failing. A positive id sets the sprite and reactivates the layer.
        /// </summary>
        protected void SetImageOptional(ResourceHolder.Bundle<int, Sprite> bundle, Image image, int id, int prevId)
        {
            if (id == prevId)
            {
                return;
            }
            if (id <= 0)
            {
                image.SetActive(false);
                return;
            }
            image.sprite = bundle[id];
            image.SetActive(true);
        }
    }
}
