/*
 * Pairs achievements into two-slot rows for the achievements scroller. ToRows keeps the input
 * order, left then right.
 */
using drataVio.models;
using drataVio.models.profiles;
using drataVio.core.actions;

namespace prefabs.profile
{
    // Scroller implementation for the achivements page

    public class AchievementScroller : InfiniteScroller<AchievementScroller.Row>
    {
        public struct Row
        {
            public readonly Constants.Achievement left;
            public readonly Constants.Achievement right;
            public Row(Constants.Achievement left, Constants.Achievement right)
            {
                this.left = left;
                this.right = right;
            }
        }

        public static Row[] ToRows(Constants.Achievement[] acvs)
        {
            // The row count rounds up. Five achievements give three rows: (0,1), (2,3), then (4,
            // null). An empty array yields no rows.
            Row[] rows = new Row[(acvs.Length + 1) / 2];
            int r = 0;
            int half = acvs.Length / 2;
            int i = 0;
            while (r < half)
            {
                rows[r] = new Row(acvs[i], acvs[i + 1]);
                ++r;
                i += 2;
            }
            // Only an odd length leaves one achievement after the loop.
            if (i == acvs.Length - 1)
            {
                rows[r] = new Row(acvs[i], null);
            }

            return rows;
        }


    }
}
