/*
 * Fills a rank-up popup from a ChallengeRankUpEvent and plays the feedback sound on enable. It
 * activates itself once the texts and icon are set.
 */
using UnityEngine;
using UnityEngine.UI;

using prefabs;
using scene;

using drataVio.core.serverEvent;
using Models = drataVio.models.Models;


namespace prefabs
{
    public sealed class ChallengeRankUpFeedback : AbstractFeedback<ChallengeRankUpEvent>
    {
        public Image rankIcon;
        public Text rankText;
        public Text titleText;
        public Text bonusText;

        private void OnEnable()
        {
            scene.audio.Sound.FEEDBACK.Play();
        }

        public override AbstractFeedback InitFromEvent(ChallengeRankUpEvent e)
        {
            SetData(e.newRank);
            return this;
        }

        private void SetData(int newRank)
        {
            titleText.text = Models.i18n.Get("challenge.rankUp");
            bonusText.text = Models.i18n.Get("challenge.rankBonus", "bonus", newRank);
            rankText.text = newRank.ToString();
            // The icon is keyed by the rank rounded down to a multiple of 10; for example, rank 27
            // uses the entry for 20.
            rankIcon.sprite = ResourceHolder.challengeRanksNamed [newRank - newRank % 10];

            gameObject.SetActive(true);
        }

    }
}
