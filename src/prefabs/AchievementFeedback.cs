/*
 * Fills an achievement popup from an AchievementEvent and plays the feedback sound whenever the
 * object becomes enabled.
 */
using UnityEngine;
using UnityEngine.UI;

using prefabs;

using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.types;


namespace prefabs
{
    // ReSharper disable once UnusedMember.Global
    public sealed class AchievementFeedback : AbstractFeedback<AchievementEvent>
    {
        public Image icon;
        public Text header;
        public Text description;
        public Text coins;
        public Text points;
        public Image coinsIcon;

        private void OnEnable()
        {
            scene.audio.Sound.FEEDBACK.Play();
        }

        public override AbstractFeedback InitFromEvent(AchievementEvent e)
        {
            SetData(e.achievement);
            return this;
        }

        private void SetData(Achievement acv)
        {
            // get data
            var con = acv.GetCon();
            // Reward and score are read at stage - 1, so stage 3 uses index 2. The description
            // takes the stage itself, and the header shows it, e.g. the title followed by " (3)".
            var reward = con.GetReward(acv.stage - 1);
            var score = con.GetScoreText(acv.stage - 1);
            
            // set data
            icon.sprite = con.GetIcon();
            header.text = con.GetTitle() + " (" + acv.stage + ")";
            description.text = con.GetDescription(acv.stage);
            // The coin icon and amount are hidden when the reward is 0 or less; points are
            // likewise hidden when the stage's score is not positive.
            coinsIcon.gameObject.SetActive(reward > 0);
            coins.gameObject.SetActive(reward > 0);
            coins.text = reward.ToString("N0");
            points.gameObject.SetActive(con.GetScore(acv.stage - 1) > 0);
            points.text = score;
        }

    }
}
