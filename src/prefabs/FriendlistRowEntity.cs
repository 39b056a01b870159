/*
 * Fills one scroller row with friend cells taken from the slice of the shared friend array between
 * startIndex and endIndex, with endIndex exclusive.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;
using scene.audio;
using scene.transitions;

namespace prefabs {
public class FriendlistRowEntity : InfiniteScroller<FriendlistScroller.Row>.Entry
{
    public FriendlistItem[] friendlistItems;
    public GameObject addFriendButton;

    public override void SetData(FriendlistScroller.Row data)
    {
        SetData(data.friends, data.startIndex, data.endIndex);
    }

    private void SetData(User.Friend[] data, int startIndex, int endIndex)
    {
        // startIndex -1 marks the first row: the add-friend button is shown and friends start at
        // index 0. For example, row (-1, 4) shows the button plus friends 0 to 3 in cells 0 to 3.
        if (startIndex == -1)
        {
            addFriendButton.SetActive(true);
            ++startIndex;
        }
        else
        {
            addFriendButton.SetActive(false);
        }
        var itemIndex = 0;
        for (var i = startIndex; i < endIndex; ++i)
        {
            friendlistItems[itemIndex].SetActive(true);
            friendlistItems[itemIndex].SetData(data[i]);
            ++itemIndex;
        }
        // Cells left over are hidden, so a reused row shows no stale friends.
        for (; itemIndex < FriendlistScroller.ROW_SIZE; ++itemIndex)
        {
            friendlistItems[itemIndex].SetActive(false);
        }
    }
}
}
