/*
 * Popup announcing a quest reward. Show activates it, sets the icon and starts two one-second
 * animations on App.promiseTimer: the icon scales up and the caption counts up the amount. Each
 * callback returns false to keep running and true once more than a second has passed, after
 * writing the final values.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.models;
using drataVio.core.actions;
using drataVio.models.types;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
public class QuestRewardPopup : MonoBehaviour {
        public Image icon;
        public Text additionalInfo;
        public AnimationCurve scaleCurve;

        public void Show(drataVio.models.Constants.Quest.QuestReward reward) {
            gameObject.SetActive(true);
            icon.sprite = QuestReward.GetIcon(reward);
            AnimateIcon();
            AnimateAdditionalInfo(reward);
        }

        void AnimateAdditionalInfo(drataVio.models.Constants.Quest.QuestReward reward) {
            App.promiseTimer.WaitUntil(timeData => {
                if (timeData.elapsedTime > 1) {
                    additionalInfo.text = GetCaption(reward);
                    return true;
                }

                // Counts up linearly, so a reward of 500 shows 250 halfway through. At zero
                // elapsed time this is 0, which GetCaption treats as no value, so the full amount
                // is shown.
                var displayAmount = reward.amount*timeData.elapsedTime;

                additionalInfo.text = GetCaption(reward, displayAmount);

                return false;
            });
        }

        string GetCaption(drataVio.models.Constants.Quest.QuestReward reward, float displayAmount = 0) {
            // A displayAmount of zero or less means the full reward amount is used.
            var amount = displayAmount > 0 ? displayAmount : reward.amount;

            switch (reward.clazz) {
                case "resource":
                case "units":
                case "virtual":
                    // Amounts of 2 or less get one decimal, so 1.5 shows as "x 1.5" while 300
                    // shows as "x 300".
                    return "x " + amount.ToString(amount <= 2 ? "N1" : "N0");
                case "production":
                    return Models.i18n.Get("quests.reward.production") + " x " + amount.ToString(amount <= 2 ? "N1" : "N0");
                case "booster":
                    return Models.i18n.Get("booster_"+reward.type+"_title") + " x " + amount.ToString("N0");
                case "building":
                    // Buildings show the full amount rather than the animated one, decorations
                    // show no amount at all, and unknown classes give an empty caption.
                    return Models.i18n.Get("building." + reward.type + ".name") + " + " + reward.amount.ToString("N0");
                case "durationItem":
                    return Models.i18n.Get("shop_items_duration_title_" + reward.type) + " x " + amount.ToString("N0");
                case "decoration":
                    return Models.i18n.Get("buildDecorations") + ": " + Models.i18n.Get("townDecoration_" + reward.type + "_name");
                default:
                    return String.Empty;
            }
        }

        void AnimateIcon() {
            // Starts small; scaleCurve then sets the scale for each elapsed time up to one second,
            // after which the scale is set to exactly 1.
            icon.rectTransform.localScale = new Vector3(0.3f,0.3f);

            App.promiseTimer.WaitUntil(timeData => {
                var timePassedS = timeData.elapsedTime;
                if (timePassedS > 1) {
                    icon.rectTransform.localScale = Vector3.one;
                    return true;
                }
                

                var scale = scaleCurve.Evaluate(timePassedS);
                icon.rectTransform.localScale = new Vector3(scale, scale);

                return false;
            });
        }
        public void OnCloseClick() {
            scene.audio.Sound.BUTTON.Play();
            gameObject.SetActive(false);
        }
    }
}
