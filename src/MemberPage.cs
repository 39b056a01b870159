/*
 * Shows one group member's details and lets the viewer change that member's rank, dismiss them, or
 * leave the group when the entry is their own. SetData stores a member snapshot and Refresh fills
 * every widget from it. While the page is enabled, each Group.Changed swaps in the current entry
 * with the same userID. The rank toggles, the save button and OnSaveRankClick together send
 * ChangeMemberRank, and only for a rank that differs from the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using scene.audio;
using prefabs;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using drataVio.core;
using drataVio.core.actions;

public class MemberPage : MonoBehaviour
{
	public Text groupName;
	public Logo memberIcon;
	public Image memberRank;
	public Image memberStatusIcon;
	public Text memberName;
	public Text memberSince;
	public List<RankToggle> rankToggles;
	public Button saveButton;
	public Button removeButton;
	public Text removeText;
	
	public Text offensiveUnits;
	public Text defensiveUnits;
	public Text lastOnline;

	public Text gwTotal;
	public Text gwSectors;
	public Text gwMvp;
	public Text gwDangerous;
	public Text gwActive;

	private Group.Member _member;


	public void SetData(Group.Member member)
	{
		_member = member;
		Refresh();
	}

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
		if (!Models.user.hasGroup) {
			return;
		}

		Group.Member member;
		// If the member is no longer in the group, the old snapshot stays and nothing is redrawn.
		if (Models.group.members.TryGetValue(_member.userID, out member)) {
			_member = member;
			Refresh();
		}
	}
	
	
	private void Refresh()
	{
		groupName.text = GroupHelpers.GroupText(Models.group);
		memberName.text = _member.name;
		memberIcon.SetData(_member, true);
		memberRank.sprite = UserHelpers.RankIcon(_member);
		// dtJoin is read with .Value, so the member must carry a join date; it is shown as a local
		// short date.
		memberSince.text = Models.i18n.Get("group.member.since", "since", _member.dtJoin.Value.ToLocalTime().ToString("d"));

		RefreshRankControls();
		// Shown for the viewer's own entry, or with the edit right when the viewer's groupRank
		// number is not above the member's: viewer 1 and member 3 shows it, viewer 3 and member 1
		// hides it.
		removeButton.SetActive(UserHelpers.IsMyUser(_member) || (Models.group.HasUserRight(Group.Rights.EDIT_MEMBER) && Models.user.groupRank <= _member.groupRank));
		removeText.text = UserHelpers.IsMyUser(_member) ? Models.i18n.Get("group.leave.title") : Models.i18n.Get("removeMember");
			
		int index = _member.online ? 0 : 1;
		memberStatusIcon.sprite = Models.con.groupMemberStatusIcons[index];

		offensiveUnits.text = _member.stats.offensiveUnits.ToString("N0");
		defensiveUnits.text = _member.stats.defensiveUnits.ToString("N0");

		if (_member.online) {
			lastOnline.text = Models.i18n.Get("group.member.stats.onlineNow");
		}
		else if (_member.stats.lastOnline.HasValue) {
			lastOnline.text = Utilities.GetNaturalTime(_member.stats.lastOnline.Value.ToLocalTime());
		}
		else {
			lastOnline.text = Models.i18n.Get("group.member.stats.onlineError");
		}

		gwTotal.text = _member.stats.numWars.ToString("N0");
		gwSectors.text = _member.stats.numSectors.ToString("N0");
		gwMvp.text = _member.stats.numBest.ToString("N0");
		gwDangerous.text = _member.stats.numDangerous.ToString("N0");
		gwActive.text = _member.stats.numActive.ToString("N0");
	}

	public void OnDeleteMemberClick()
	{
		Sound.BUTTON.Play();

		if (UserHelpers.IsMyUser(_member)) {
			// Closing the fullscreen view is passed to LeaveGroup's Run as a callback; a boss gets
			// its own warning text.
			Dialog.YesNo(Models.i18n.Get("group.leave.title"), _member.boss ? Models.i18n.Get("group.leaveBoss.text") : Models.i18n.Get("group.leave.text"), () => {
				new LeaveGroup(new ActionButton(removeButton)).Run(a => Fullscreen.Hide());
			});
		}
		else {
			Dialog.YesNo(Models.i18n.Get("group.dismissMember.title"), Models.i18n.Get("group.dismissMember.text", "name", _member.name), () => {
				// Here the fullscreen view closes right after Run is called rather than through a
				// callback.
				new RemoveMember(new ActionButton(removeButton), _member.userID).Run();
				Fullscreen.Hide();
			});
		}
	}

	private void RefreshRankControls()
	{
		// Rank changes need the edit right, a member whose groupRank number is at least the
		// viewer's, and more than one member in the group.
		var selectable = Models.group.HasUserRight(Group.Rights.EDIT_MEMBER) && _member.groupRank >= Models.user.groupRank && Models.group.numMembers > 1;

		foreach (var toggle in rankToggles) {
			toggle.isOn = toggle.rank == _member.groupRank;
			// Toggles with a rank number below the viewer's stay locked, so the viewer cannot
			// assign such a rank.
			toggle.interactable = selectable && toggle.rank >= Models.user.groupRank;
		}

		saveButton.SetActive(selectable);
		// Runs after the toggles are set so the save button state matches the member's current
		// rank.
		OnToggleSelect();
	}

	public void OnToggleSelect()
	{
		saveButton.interactable = GetSelectedRank() != _member.groupRank;
	}

	private int GetSelectedRank()
	{
		foreach (var toggle in rankToggles) {
			if (toggle.isOn) {
				return toggle.rank;
			}
		}

		// 0 means no toggle is on, and OnSaveRankClick ignores it.
		return 0;
	}

	public void OnSaveRankClick()
	{
		Sound.BUTTON.Play();

		var rank = GetSelectedRank();
		if (rank > 0 && rank != _member.groupRank) {
			new ChangeMemberRank(new ActionButton(saveButton), _member.userID, rank).Run();
		}
	}
}
