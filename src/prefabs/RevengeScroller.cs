/*
 * An infinite scroller typed to revenge entries with no members of its own.
 */
using UnityEngine;
using drataVio.core.actions;
using drataVio.models.profiles;

namespace prefabs {

    public class RevengeScroller : InfiniteScroller<GetPossibleRevenges.RevengeEntry>
    {
    }
}
