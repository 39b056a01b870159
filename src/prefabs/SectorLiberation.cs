/*
 * Victory window for a cleared map. It plays the victory sound on enable and fills the medal,
 * region, duration, battle count and casualties from a clear-map event. Each reward item is filled
 * by its type: "rankPoints" from its own stats field, other types from the rewards dictionary, and
 * a missing type gets 0, which hides the item. Closing also advances Feedback before the base
 * close.
 */
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class SectorLiberation : FullscreenWindow
    {

        public Image _imgMedal;
        public Text _txtRegionName;
        public Text _txtTime;
        public Text _txtBattles;
        public Text _txtKilled;
        public Text _txtLost;

        public LiberationRewardItem[] rewards;

        private void OnEnable()
        {
            Sound.VICTORY.Play();
        }

        public void OnClearMapEvent(ClearMapEvent e)
        {
            int iteration = e.townMapStats.iteration;
            // Iterations above 24 are logged and treated as 24 for the medal and region lookups,
            // so iteration 30 shows the same as 24.
            if (iteration > 24)
            {
                Debug.LogWarning("SectorLiberation.OnClearMapEvent() - iteration = " + iteration);
                iteration = 24;
            }
            _imgMedal.sprite = ResourceHolder.mapImagesNamed[iteration];
            _txtRegionName.text = Models.map.GetRegionName(iteration);
            _txtTime.text = Models.i18n.Get("liberation.time", "time", Utilities.FormatTime(e.townMapStats.duration));
            _txtBattles.text = Models.i18n.Get("liberation.battles", "battles", e.townMapStats.ops.ToString("N0"));
            _txtKilled.text = Models.i18n.Get("liberation.killed", "killed", e.townMapStats.killed.ToString("N0"));
            _txtLost.text = Models.i18n.Get("liberation.lost", "lost", e.townMapStats.lost.ToString("N0"));

            int val;
            foreach (LiberationRewardItem reward in rewards)
            {
                if (reward.type == "rankPoints")
                {
                    reward.Init(e.townMapStats.rankPoints);
                }
                else
                {
                    reward.Init(e.townMapStats.rewards.TryGetValue(reward.type, out val) ? val : 0);
                }
            }
        }

        public override void OnCloseClick()
        {
            Feedback.Next();
            base.OnCloseClick();
        }
    }
}
