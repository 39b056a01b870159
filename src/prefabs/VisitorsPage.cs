/*
 * Loads and shows the visitors of a decoration, switching between a loading hint, an empty hint
 * and the scroller.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using TownDecoration = drataVio.models.Constants.TownDecoration;

namespace prefabs
{
    public class VisitorsPage : Page
    {
        public VisitorsScroller scroller;
        public UnityEngine.GameObject loadingHint;
        public UnityEngine.GameObject noDataHint;

        private TownDecoration _decoration;

        public override string GetTitle()
        {
            // Needs Init first, because _decoration is null before it.
            return Models.i18n.Get("visitorList", "name", _decoration.GetName());
        }

        public void Init(TownDecoration decoration)
        {
            _decoration = decoration;
            // Entries read the decoration from the scroller in their Init, so it is set here
            // before any data arrives.
            scroller.townDecoration = _decoration;
            loadingHint.SetActive(true);
            scroller.SetActive(false);
            noDataHint.SetActive(false);
            new GetVisitors(_decoration.id).Run(
                (result) =>
                {
                    loadingHint.SetActive(false);
                    // With no visitors, the empty hint shows and the scroller stays hidden.
                    if (result.visitors.Length == 0)
                    {
                        noDataHint.SetActive(true);
                    }
                    else
                    {
                        scroller.SetData(result.visitors, false);
                        scroller.SetActive(true);
                    }
                });
        }
    }
}
