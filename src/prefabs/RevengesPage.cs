/*
 * A tab page that lists possible revenges. Each time it is enabled it shows a loading hint, hides
 * the old list and requests the possible revenges. When they arrive it shows either the no-data
 * hint or the filled scroller.
 */
using UnityEngine;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;

namespace prefabs {

    public class RevengesPage : TabPage
    {
        public RevengeScroller revengeScroller;
        public GameObject loadingHint;
        public GameObject noDataHint;

        public override string GetTitle()
        {
            return Models.i18n.Get("battleReports.revenge");
        }

        private void OnEnable()
        {
            loadingHint.SetActive(true);
            noDataHint.SetActive(false);
            // The scroller stays hidden until the data arrives, so entries from an earlier opening
            // are not shown in the meantime.
            revengeScroller.SetActive(false);
            new GetPossibleRevenges().Run(result =>
            {
                loadingHint.SetActive(false);
                if (result.battles.Length == 0)
                {
                    noDataHint.SetActive(true);
                }
                else
                {
                    revengeScroller.SetData(result.battles, false);
                    revengeScroller.SetActive(true);
                }
            });
        }
    }
}
