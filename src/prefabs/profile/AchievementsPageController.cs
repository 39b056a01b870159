/*
 * Shows the achievements page of the profile window. ProfilePagesController calls RefreshUser,
 * which rebuilds the scroller rows and three summary bars from the user-class achievements in the
 * config and from the records in Models.user. On enable, a read marker is sent when the shown
 * profile is the own user and unread achievements exist. Group refreshes do nothing here.
 */
using System;
using System.Linq;
using drataVio;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile {

    // Controller holding the achievements page logic.

    public class AchievementsPageController : MonoBehaviour, IProfilePage
    {
        public AchievementScroller acvScroller;
        public Slider progressAcv;
        public Text progressAcvText;
        public Slider progressStages;
        public Text progressStagesText;
        public Slider progressScore;
        public Text progressScoreText;

        // not to be touched: previous implementation circumstances :(
        public ProfilePagesController _parent;

        /// <summary>
        /// A value and total pair that can be copied onto a slider or formatted as "value / total".
        /// </summary>
        private struct AcvProgress {
            public int value;
            public int total;
            public void SetProgress(Slider slider) {
                slider.maxValue = total;
                slider.value = value;
            }
            public string GetProgressString() {
                return value.ToString("N0") + " / " + total.ToString("N0");
            }
        }

        // ------------------------------------------------------------------ //
        // ------------------------ Messenger Events ------------------------ //
        // ------------------------------------------------------------------ //

        private void OnEnable()
        {
            // The read action runs only when both checks pass: the profile is the own user and the
            // unread count is above 0.
            if(UserHelpers.IsMyUser(_parent.user))
                if(Models.user.numUnreadAchievements > 0)
                    new MarkAchievementsRead().Run();
        }

        // ------------------------------------------------------------------ //
        // ------------------------- Interface API ------------------------- //
        // ------------------------------------------------------------------ //


        public void RefreshUser()
        {
            Init();
            RefreshProgressSummary();
        }

        public void RefreshGroup() { }

        public void OnBackButtonClick()
        {
            Sound.BUTTON.Play();
            _parent.ShowProfile();
        }

        // ------------------------------------------------------------------ //
        // --------------------- HIde this boilerplate ---------------------- //
        // ------------------------------------------------------------------ //

        private void Init()
        {
            // Sort order: finished achievements come first, newest first by completion ticks. Then
            // come records without a completion date (key 0), then achievements with no record
            // (key -1). Ties are ordered by acvID before ToRows pairs them into rows.
            acvScroller.SetData(AchievementScroller.ToRows(Models.con.achievements.Values
                .Where(v=>v.clazz=="user").OrderByDescending(v=>
                    {
                        return Models.user.achievements.TryGetValue(v.acvID, out User.UserAchievement o) 
                            ? (o.dtDone != null ? ((DateTime)o.dtDone).Ticks : 0)
                            : -1;
                    })
                    .ThenBy(v=>v.acvID).ToArray()), false);
        }

        private void RefreshProgressSummary()
        {
            AcvProgress achievements = new AcvProgress(), 
                         stages = new AcvProgress(), 
                         score = new AcvProgress();

            // The totals count every user-class achievement, and the score total is the score at
            // the last stage index. For example, a record at stage 2 of a three-stage achievement
            // adds 2 of 3 stages. Only records with a completion date add to the achievements
            // value.
            foreach(Constants.Achievement acv in Models.con.achievements.Values.Where(v=>v.clazz=="user")) {
                achievements.total++;
                stages.total += acv.stages.Length;
                score.total += acv.GetScore(acv.stages.Length - 1);
                if(Models.user.achievements.TryGetValue(acv.acvID, out User.UserAchievement userAcv)) {
                    if(userAcv.dtDone.HasValue) achievements.value++;
                    stages.value += userAcv.stage;
                    score.value += acv.GetScore(userAcv.stage);
                }
            }

            achievements.SetProgress(progressAcv);
            progressAcvText.text = Models.i18n.Get("acvAchievements") + ": " + achievements.GetProgressString();

            stages.SetProgress(progressStages);
            progressStagesText.text = Models.i18n.Get("acvStages") + ": " + stages.GetProgressString();

            score.SetProgress(progressScore);
            progressScoreText.text = Models.i18n.Get("acvScore") + ": " + score.GetProgressString();
        }
    }
}
