/*
 * Fills a scroller row with two achievement cards. The left card is always set. The right card is
 * hidden when the row has no second achievement, which ToRows produces only for the last row of an
 * odd count.
 */
using UnityEngine;

namespace prefabs.profile {

    // A ScrollerRow is a doublet of two AchievementEntries

    public class AchievementRowEntity : InfiniteScroller<AchievementScroller.Row>.Entry
    {
        public AchievementEntity left;
        public AchievementEntity right;

        public override void SetData(AchievementScroller.Row data)
        {
            left.SetData(data.left);

            if (data.right == null)
            {
                right.SetActive(false);
                return;
            }

            right.SetActive(true);
            right.SetData(data.right);
        }
    }
}
