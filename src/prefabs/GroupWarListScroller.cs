/*
 * Binds the generic infinite scroller to group war entries.
 */
using drataVio.core.actions;
using UnityEngine;

namespace prefabs
{
	public class GroupWarListScroller : InfiniteScroller<GetGroupWars.GroupWarEntry>
	{
	}
}
