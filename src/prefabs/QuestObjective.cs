/*
 * Shows one quest objective line: green with a done mark when completed, and light grey with a
 * bullet otherwise.
 */
using drataVio.core;
using static drataVio.models.User;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	/// <summary>
	/// Quest objective.
	/// Used inside <c>QuestEntry</c>.
	/// 
	/// @see QuestEntry
	/// </summary>
	public class QuestObjective : MonoBehaviour
	{
		public Image bullet;
		public Image done;
		public Text description;

		public static readonly Color colorWip = new Color32(235, 235, 235, 255);
		public static readonly Color colorDone = new Color32(0, 170, 61, 255);

		/// <summary>
		/// The bullet keeps the in-progress colour; SetData changes only the description colour.
		/// </summary>
		private void Awake()
		{
			bullet.color = colorWip;
		}

		public void SetData(UserQuest.QuestObjective obj)
		{
			// Reactivates the row because Hide may have turned it off for a quest with fewer
			// objectives.
			gameObject.SetActive(true);
			description.text = obj.description;
			description.color = obj.completed ? colorDone : colorWip;
			done.SetActive(obj.completed);
			bullet.SetActive(!obj.completed);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
