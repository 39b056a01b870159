/*
 * Splits the friend list into scroller rows of ROW_SIZE slots, where the first row gives one slot
 * to the add-friend button.
 */
using drataVio.models;
using System;

namespace prefabs {

    public class FriendlistScroller : InfiniteScroller<FriendlistScroller.Row>
    {
        public const int ROW_SIZE = 5;

        public struct Row
        {
            public readonly User.Friend[] friends;
            public readonly int startIndex;
            public readonly int endIndex;

            public Row(User.Friend[] friends, int startIndex, int endIndex)
            {
                this.friends = friends;
                this.startIndex = startIndex;
                this.endIndex = endIndex;
            }
        }

        public static Row[] ToRows(User.Friend[] friends)
        {
            // One extra slot is counted for the button before dividing. With 0 friends there is 1
            // row holding only the button; 4 friends give 1 row (-1, 4); 7 friends give 2 rows,
            // (-1, 4) and (4, 7). Each end index is capped at the array length.
            var result = new Row[(friends.Length + ROW_SIZE) / ROW_SIZE];
            var index = -1; // the first row has size of ROW_SIZE - 1 because it also contains the add-button
            for (int i = 0, size = result.Length; i < size; ++i)
            {
                result[i] = new Row(friends, index, Math.Min(index + ROW_SIZE, friends.Length));
                index += ROW_SIZE;
            }
            return result;
        }
    }
}
