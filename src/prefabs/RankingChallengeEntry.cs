/*
 * One row of the challenge ranking. As a profile visitor it reacts only to user profiles, which it
 * reads as challenge-rank profiles carrying position, score and challenge rank; the other visit
 * overloads leave the row untouched. SetPosition returns the entry so a call can chain into Visit.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class RankingChallengeEntry : MonoBehaviour, IProfileView
    {
        public Image backgroundImage;
        public Text textPosition;
        public Logo logo;
        public Image imgPosition;
        public Image imgChallengeRank;
        public Text textChallengeRank;

        public Text textTop;
        public Text textMiddle;
        public Text textBottom;
        public Text textScore;

        public Sprite[] positionSprites;

        /// <summary>
        /// Positions 1 to 3 take sprites 0 to 2. Anything else, including 0 or below (shown as
        /// "-"), takes sprite 3, so the array needs four entries.
        /// </summary>
        public RankingChallengeEntry SetPosition(int position)
        {
            textPosition.text = position <= 0 ? "-" : position.ToString();

            if (position >= 1 && position <= 3)
            {
                imgPosition.sprite = positionSprites[position - 1];
            }
            else
            {
                imgPosition.sprite = positionSprites[3];
            }
            return this;
        }

        public void Visit(IUserProfile profile)
        {
            GetRanking.UserChallengeRankProfile user = profile as GetRanking.UserChallengeRankProfile;

            SetPosition(user.position);
            textScore.text = user.score.ToString("N0");
            textTop.text = user.name;
            logo.SetData(user, true);
            logo.gameObject.SetActive(true);

            textMiddle.text = Models.i18n.Get("rank_" + user.rank);
            // The row background marks only the current user's own entry.
            backgroundImage.enabled = Models.user.userID == user.userID;
            imgChallengeRank.SetActive(true);
            // Rank icon uses the challenge rank rounded down to tens, as in the challenge window.
            imgChallengeRank.sprite = ResourceHolder.challengeRanksNamed[user.challengeRank - user.challengeRank % 10];
            textChallengeRank.text = user.challengeRank.ToString();
            // The bottom text is optional; Unity's object check skips it when unassigned.
            if (textBottom)
            {
                textBottom.text = UserHelpers.GroupText(profile);
            }
        }

        public void Visit(INpcProfile profile)
        {
        }

        public void Visit(IGroupProfile profile)
        {
        }

        public void Visit(IAdminProfile profile)
        {
        }
    }
}
