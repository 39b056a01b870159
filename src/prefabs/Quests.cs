/*
 * Fullscreen quest list. While enabled, it listens for user model changes and for the
 * quest-tracking setting, rebuilds the sorted list on each user update and toggles the tracking
 * icons. Disabling removes both listeners and, if any quests are unread, runs MarkQuestsRead.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio;
using drataVio.core;
using drataVio.models;
using drataVio.core.actions;
using drataVio.models.types;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
    public class Quests : FullscreenWindow {

        public QuestScroller questScroller;
        public GameObject noQuestsHint;
        public Image trackingOn;
        public Image trackingOff;

        void OnEnable() {
            Models.AddListener(Models.Types.user, Refresh);

            Settings.QUEST_TRACKING.Changed += SetTracking;
            // Subscribing to the event does not report the current value, so the icons are set
            // once here.
            SetTracking(Settings.QUEST_TRACKING.IsEnabled());
        }

        void OnDisable() {
            Models.RemoveListener(Refresh);

            Settings.QUEST_TRACKING.Changed -= SetTracking;

            if (Models.user.numUnreadQuests > 0) {
                new MarkQuestsRead().Run();
            }
        }

        void Refresh() {
            if (Models.user.quests.Length == 0) {
                noQuestsHint.SetActive(true);
                questScroller.SetActive(false);
            }
            else {
                noQuestsHint.SetActive(false);
                questScroller.SetData(SortQuests(Models.user.quests));
                questScroller.SetActive(true);
            }
        }

        User.UserQuest[] SortQuests(IEnumerable<User.UserQuest> quests) {
            // Completed quests come first, then daily ones, then those with higher progress.
            // Ascending questID breaks ties, so equal quests keep a fixed order.
            return
                quests
                .OrderByDescending(x => x.completed)
                .ThenByDescending(x => x.GetCon().isDaily)
                .ThenByDescending(x => x.GetProgress())
                .ThenBy(x => x.questID)
                .ToArray();
        }

        void SetTracking(bool isEnabled) {
            trackingOn.SetActive(isEnabled);
            trackingOff.SetActive(! isEnabled);
        }

        public void OnToggleTrackingClick() {
            scene.audio.Sound.BUTTON.Play();
            Settings.QUEST_TRACKING.ToggleValue();
        }

    }
}
