/*
 * A tab page that lists the user's battle reports. Each time it is enabled it shows a loading hint
 * and requests the battles. When they arrive it shows either a no-data hint or the filled
 * scroller. It also marks battles read when the user has unread ones. Its stateSprites array is
 * the icon source that each BattleEntry row indexes into.
 */
using System;
using UnityEngine;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene;

namespace prefabs {

    public class BattleReportsPage : TabPage
    {
        public BattleReportScroller reportScroller;
        public GameObject loadingHint;
        public GameObject noDataHint;
        public Sprite[] stateSprites;

        public override string GetTitle()
        {
            return Models.i18n.Get("battleReports");
        }

        private void OnEnable()
        {
            loadingHint.SetActive(true);
            reportScroller.SetActive(false);
            noDataHint.SetActive(false);
            new GetBattles().Run(result =>
            {
                loadingHint.SetActive(false);
                if (result.battles.Length == 0)
                {
                    noDataHint.SetActive(true);
                }
                else
                {
                    reportScroller.SetData(result.battles, false);
                    reportScroller.SetActive(true);
                }
            });
            // Sent right away, without waiting for the battle list request to finish.
            if (Models.user.numUnreadBattles > 0)
            {
                new MarkBattlesRead().Run();
            }
        }

        public Sprite GetStateSprite(int index)
        {
            // Rows pass -1 when no state case matched, and any index outside the array throws
            // rather than showing a wrong icon.
            if (index < 0 || index >= stateSprites.Length)
            {
                throw new InvalidOperationException("sprite index = " + index);
            }
            return stateSprites[index];
        }

        /// <summary>
        /// Opens battle play directly by battle ID, unlike BattleEntry's own button handler, which
        /// first loads the battle info.
        /// </summary>
        public void OnBattleClicked(BattleEntry battleEntry)
        {
            Controllers.battle.ShowBattlePlay(battleEntry.battleID);
        }
    }
}
