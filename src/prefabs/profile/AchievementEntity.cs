/*
 * Fills one achievement card from its config entry and, when one exists, the user's record. A card
 * with no record shows stage 0 with an empty bar. A finished record with zero counters shows a
 * full bar. Otherwise the bar spans the current stage from offset to required. The reward box is
 * hidden when the stage reward is 0 or less, and SetData always draws the card at full opacity.
 */
using drataVio;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    // Achievement entry holding the details view for a single achievement
    //  of a user. Think of this as the details page displayed in the way of 
    //  a single row rather than a table row, that includes all relevant and
    //  only necessary data a user needs to see.

    public class AchievementEntity : MonoBehaviour
    {
        /// <summary>
        /// Modes for SetDisplayMode: locked dims the card to 25% alpha, unlocked is opaque.
        /// </summary>
        private const int ACV_LOCKED            = 0;
        private const int ACV_UNLOCKED          = 1;

        // ---------------------------------------------------------------- //
        // ---------------------------- Fields ---------------------------- //
        // ---------------------------------------------------------------- //

        // UI component references
        public GameObject _content;
        public Image _imgAchievement;
        public Text _textTitle;
        public Text _textDate;
        public Text _textDescription;
        public GameObject _rewardContainer;
        public Image _imgReward;
        public Text _textRewardVal;
        public Text _textRewardScore;
        public Slider _progress;
        public Text _textProgress;

        // ---------------------------------------------------------------- //
        // -------------------------- Public API -------------------------- //
        // ---------------------------------------------------------------- //

        public void SetData(Constants.Achievement conAcv)
        {
            _textTitle.text = conAcv.GetTitle();
            _imgAchievement.sprite = conAcv.GetIcon();

            int reward;
            
            if(Models.user.achievements.TryGetValue(conAcv.acvID, out User.UserAchievement userAcv))
            {
                // Uses the short local date pattern "d", and is empty while the record has no
                // completion date.
                _textDate.text = userAcv.dtDone.HasValue ? userAcv.dtDone.Value.ToLocalTime().ToString("d") : string.Empty;
                _textRewardScore.text = conAcv.GetScoreText(userAcv.stage);
                reward = conAcv.GetReward(userAcv.stage);

                if(userAcv.dtDone.HasValue && userAcv.progress == 0 && userAcv.required == 0)
                {
                    // Done, but not until reset
                    _textDescription.text = conAcv.GetDescription(userAcv.stage + 1);
                    // A 1-of-1 bar marks full completion. The text shows the threshold stored at
                    // the record's stage index.
                    _progress.maxValue = 1;
                    _progress.value = 1;
                    _textProgress.text = conAcv.stages[userAcv.stage].ToString("N0");
                }
                else {
                    _textDescription.text = conAcv.GetDescription(userAcv.stage);
                    // The bar is relative to the stage start: offset 100, progress 160 and
                    // required 300 give 60 of 200, while the text shows the absolute "160 / 300".
                    int progressVal = userAcv.progress - userAcv.offset;
                    int progressMax = userAcv.required - userAcv.offset;
                    _progress.maxValue = progressMax;
                    _progress.value = progressVal;
                    _textProgress.text = userAcv.progress.ToString("N0") + " / " + userAcv.required.ToString("N0");
                }
            }
            else {
                _textDate.text = string.Empty;
                _textDescription.text = conAcv.GetDescription(0);
                _textRewardScore.text = conAcv.GetScoreText(0);
                reward = conAcv.GetReward(0);

                // With no record, the bar is empty with a max of 1, and the text is 0 against the
                // first stage's threshold.
                _progress.maxValue = 1;
                _progress.value = 0;
                _textProgress.text = "0 / " + conAcv.stages[0].ToString("N0");
            }

            if (reward > 0)
            {
                _textRewardVal.text = reward.ToString("N0");
                _rewardContainer.SetActive(true);
            }
            else
                _rewardContainer.SetActive(false);

            SetDisplayMode(ACV_UNLOCKED);
        }

        public void SetActive(bool active)
        {
            // Only the inner content is toggled, so the entity's own GameObject stays active.
            _content.SetActive(active);
        }

        private void SetDisplayMode(int displayMode)
        {
            GetComponent<CanvasGroup>().alpha = displayMode == ACV_LOCKED ? .25f : 1f;
        }
    }
}
