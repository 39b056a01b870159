/*
 * Visitor list scroller that also holds the decoration its entries read when they are initialised.
 */
using drataVio.core.actions;
using TownDecoration = drataVio.models.Constants.TownDecoration;

namespace prefabs
{
    public class VisitorsScroller : InfiniteScroller<GetVisitors.VisitorEntry>
    {
        public TownDecoration townDecoration { get; set; }
    }
}
