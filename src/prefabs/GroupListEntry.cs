/*
 * One row of the infinite group list. SetData copies a search result's name text, boss, member
 * count, score and logo into the row, and keeps the group ID so ShowGroup can open that group's
 * profile later.
 */
namespace prefabs
{
	using UnityEngine;
	using UnityEngine.UI;

	using drataVio.core.actions;
	using drataVio.models;
	using drataVio.models.profiles;

	using scene.audio;

	public class GroupListEntry : InfiniteScroller<SearchGroup.GroupScoreProfile>.Entry
	{
		public Logo  logo;
		public Text  groupText;
		public Text  groupBoss;
		public Text  groupMembers;
		public Text  groupScore;

		private int _groupID;

		public override void SetData(SearchGroup.GroupScoreProfile group)
		{
			_groupID = group.groupID;

			groupText.text = GroupHelpers.GroupText(group);
			groupBoss.text = Models.i18n.Get("groupListBoss",    "boss", group.bossName);
			// The member cap is the fixed group maximum, the same as on the profile and applicant
			// screens.
			groupMembers.text = Models.i18n.Get("groupListMembers", "members", group.numMembers, "maxMembers", Group.MAX_MEMBERS);
			// The N0 format adds group separators and drops decimals, so 12345 shows as 12,345 in
			// an English culture.
			groupScore.text = group.score.ToString("N0");
			logo.SetData(group, true);
		}

		public void ShowGroup()
		{
			GroupHelpers.DisplayProfile(_groupID);
		}
	}
}
