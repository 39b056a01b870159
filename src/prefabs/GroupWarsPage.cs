/*
 * Group wars tab. On each Group.Changed while enabled, it shows the group name and win/loss stats
 * from the group model right away. It then requests the war list and shows it, or shows a no-data
 * hint when the list is empty. A loading hint stays visible until the request answers.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class GroupWarsPage : MonoBehaviour
	{
		public GroupWarListScroller listScroller;
		public GameObject loadingHint;
		public GameObject noDataHint;

		public Text groupName;
		
		public Text gwTotal;
		public Text gwWon;
		public Text gwLost;
		public Text gwRatioText;
		public Image gwRatio;

		private void OnEnable()
		{
			Group.Changed += OnGroupChanged;
		}

		private void OnDisable()
		{
			Group.Changed -= OnGroupChanged;
		}

		private void OnGroupChanged()
		{
			Refresh();
		}

		private void Refresh()
		{
			groupName.text = GroupHelpers.GroupText(Models.group);
			
			// Reset to the loading state before the request, so the old list is hidden while
			// loading.
			loadingHint.SetActive(true);
			listScroller.SetActive(false);
			noDataHint.SetActive(false);
			
			PrepareGroupWarStats();
			
			var get = new GetGroupWars();
			get.Run(result =>
			{
				loadingHint.SetActive(false);
				
				if (result.groupWars.Length == 0)
				{
					noDataHint.SetActive(true);
				}
				else
				{
					listScroller.SetData(result.groupWars);
					listScroller.SetActive(true);
				}
			});
		}

		private void PrepareGroupWarStats()
		{
			var total = Models.group.groupWarsTotal;
			var won = Models.group.groupWarsWon;
			var lost = total - won;
			// Guards the division: with 0 wars the ratio is 0. With 7 won of 10 it is 0.7, shown
			// as 70% by P0 (the exact form depends on culture) and used as the image fill.
			float percent = total > 0 ? won / (float)total: 0;


			gwTotal.text = total.ToString("N0");
			gwWon.text = won.ToString("N0");
			gwLost.text = lost.ToString("N0");
			gwRatioText.text = percent.ToString("P0");
			gwRatio.fillAmount = percent;
		}
	}
}
