/*
 * Fills the reward box of a quest row from the reward in the quest's config. The caption and the
 * claim button follow whether the quest is completed, and the icon and amount come from the
 * reward. The public static GetIcon picks a sprite table by reward class, so callers can use it
 * without an instance.
 */
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using static drataVio.models.User;

using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class QuestReward : MonoBehaviour
	{
		public Image icon;
		public Text caption;
		public Text amount;
		public Button claimButton;

		public void SetData(UserQuest quest)
		{
			var reward = quest.GetCon().reward;
			SetCaption(quest.completed);
			SetButton(quest.completed);
			SetIcon(GetIcon(reward));
			SetAmount(reward.amount);
		}

		private void SetCaption(bool questCompleted)
		{
			caption.text = questCompleted ? Models.i18n.Get("questReward.claim") : Models.i18n.Get("questReward.caption");
		}

		private void SetAmount(float amount)
		{
			// Whole amounts show no decimals and others show one; e.g. 3 gives "3" and 2.5 gives
			// "2.5".
			this.amount.text = amount.ToString(amount != (int)amount ? "N1" : "N0");
		}

		public static Sprite GetIcon(Quest.QuestReward reward)
		{
			Sprite icon = null;

			switch (reward.clazz)
			{
				case "resource":
				case "production":
					icon = scene.ResourceHolder.resourcesNamed[reward.type];
					break;
				case "units":
				case "virtual":
				case "booster":
					icon = scene.ResourceHolder.questRewardsNamed[reward.type];
					break;
				// A building reward that has a building config uses the building icon; other
				// building rewards fall back to the quest reward table.
				case "building":
					if (Models.con.buildings.ContainsKey(reward.type)) icon = scene.ResourceHolder.buildingIconsNamed[reward.type];
					else icon = scene.ResourceHolder.questRewardsNamed[reward.type];
					break;
				case "durationItem":
					icon = scene.ResourceHolder.durationIconsNamed[reward.type];
					break;
				case "decoration":
					// Decoration icons are keyed with a "deco_" prefix.
					icon = scene.ResourceHolder.questRewardsNamed["deco_" + reward.type];
					break;
				// Unknown reward classes get the empty sprite.
				default:
					icon = scene.ResourceHolder.emptySprite;
					break;
			}

			return icon;
		}

		private void SetIcon(Sprite sprite)
		{
			icon.sprite = sprite;
		}

		private void SetButton(bool enabled)
		{
			claimButton.SetActive(enabled);
		}
	}
}
