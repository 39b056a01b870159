/*
 * Draws one objective row: the text takes the done or in-progress colour, and exactly one of the
 * two status images is shown. Awake sets the in-progress image's colour once.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class QuestTrackerObjective : MonoBehaviour {
		public Image done;
	    public Image wip;
	    public Text description;

	    void Awake () {
	    	wip.color = QuestObjective.colorWip;
	    }

		public void SetData (User.UserQuest.QuestObjective obj) {
			gameObject.SetActive(true);
			description.text = obj.description;
			description.color = obj.completed ? QuestObjective.colorDone : QuestObjective.colorWip;
			done.SetActive(obj.completed);
			wip.SetActive(!obj.completed);
		}
		public void Hide () {
			gameObject.SetActive(false);
		}
	}
}
