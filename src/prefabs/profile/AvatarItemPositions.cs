/*
 * Holds anchored UI offsets for each avatar layer as named presets that
 * AbstractAvatarImage.SetAllPositions applies. The constructor is private, so code outside the
 * class can only use the static presets. Add builds a new preset shifted by one offset: logoMale
 * is male moved 16 units right, so avatar (20, -86) becomes (36, -86).
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace prefabs.profile
{
    public class AvatarItemPositions
    {
        public static readonly AvatarItemPositions male = new AvatarItemPositions
        {
            horse = new Vector2(342.0f, -83.0f),
            avatar = new Vector2(20.0f, -86.0f),
            clothes = new Vector2(32.0f, -185.0f),
            head = new Vector2(107.0f, -43.0f),
            beard = new Vector2(161.0f, -120.0f),
            badge = new Vector2(245.0f, -230.0f)
        };

        public static readonly AvatarItemPositions female = new AvatarItemPositions
        {
            horse = new Vector2(342.0f, -83.0f),
            avatar = new Vector2(20.0f, -86.0f),
            clothes = new Vector2(32.0f, -185.0f),
            head = new Vector2(107.0f, -43.0f),
            beard = new Vector2(161.0f, -120.0f),
            badge = new Vector2(245.0f, -230.0f)
        };

        public static readonly AvatarItemPositions logoMale = male.Add(new Vector2(16.0f, 0.0f));
        /// <summary>
        /// The same instance as female, so SetAllPositions treats a switch between these two
        /// presets as no change.
        /// </summary>
        public static readonly AvatarItemPositions logoFemale = female;

        /// <summary>
        /// Every field is Vector2's zero default. AbstractAvatarImage uses it as its "nothing
        /// applied yet" starting value.
        /// </summary>
        public static readonly AvatarItemPositions empty = new AvatarItemPositions();

        public Vector2 horse;
        public Vector2 avatar;
        public Vector2 clothes;
        public Vector2 head;
        public Vector2 beard;
        public Vector2 badge;
        public Vector2 stars;

        private AvatarItemPositions()
        {

        }

        /// <summary>
        /// Shifts every field, stars included, which the presets leave at zero.
        /// </summary>
        private AvatarItemPositions Add(Vector2 offset)
        {
            return new AvatarItemPositions
            {
                horse = horse + offset,
                avatar = avatar + offset,
                clothes = clothes + offset,
                head = head + offset,
                beard = beard + offset,
                badge = badge + offset,
                stars = stars + offset
            };
        }
    }
}
