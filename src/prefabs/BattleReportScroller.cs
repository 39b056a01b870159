/*
 * An infinite scroller typed to battle entries that adds nothing to its base; BattleReportsPage
 * feeds it the battle list.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.audio;
using scene.transitions;
using scene;

namespace prefabs {
    public class BattleReportScroller : InfiniteScroller<GetBattles.BattleEntry>
    {
    }
}
