/*
 * Shows a quest's objectives in a fixed set of rows, with a hint shown instead when no quest is
 * given.
 */
using drataVio.models;
using UnityEngine;

namespace prefabs {
	public class QuestTracker : MonoBehaviour {
		public QuestTrackerObjective[] objectives;
		public GameObject noTrackingHint;

		User.UserQuest _quest;

		public void Show () {
			gameObject.SetActive(true);
		}
		public void Hide () {
			gameObject.SetActive(false);
		}

		public void SetData (User.UserQuest quest) {
			_quest = quest;
			noTrackingHint.SetActive(_quest == null);
			// With no quest the rows are left as they were and only the hint changes.
			if(_quest == null) return;

			int i = 0;
			// Fills as many rows as both lengths allow and hides the rest; for example, 3 rows and
			// 5 objectives shows only the first 3.
			for(int k = Mathf.Min(objectives.Length, _quest.objectives.Length); i < k; i++) {
				objectives[i].SetData(_quest.objectives[i]);
			}
			for( ; i < objectives.Length; i++) {
				objectives[i].Hide();
			}
		}

        public void OnClick () {
        	scene.audio.Sound.BUTTON.Play();
        	Fullscreen.Show("quests");
        }
	}
}
