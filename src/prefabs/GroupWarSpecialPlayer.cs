/*
 * Shows one standout player of a group war: the name colored by whether the player's group is the
 * current group, the player and group logos, the rank icon and name, and the value.
 */
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class GroupWarSpecialPlayer : MonoBehaviour
	{
		public Text score;
		public Logo groupImage;
		public Logo playerImage;
		public Text playerName;
		public Text rankName;
		public Image rankIcon;

		public void SetData(IUserProfile profile, int value)
		{
			// A zero value hides the whole slot, so a war with no kills shows no most-killed
			// player. Any other value makes the slot visible again.
			if (value == 0)
			{
				gameObject.SetActive(false);
				return;
			}

			playerName.text = profile.name;
			playerName.color = profile.group.groupID == Models.group.groupID ? GroupWarOverview.myColor : GroupWarOverview.opponentColor;
			playerImage.SetData(profile);
			
			groupImage.SetData(profile.group, false);
			
			rankIcon.sprite = Models.con.GetRankSprite(profile.rank);
			rankName.text = Models.i18n.Get("rank_" + profile.rank);
			
			score.text = value.ToString("N0");
			gameObject.SetActive(true);
		}
	}
}
