/*
 * Renders the details of one group war: its time span, both groups' names, logos and points
 * against the war maximum, and a per-member score list for each side. Init creates the entry pool
 * on its first call and stores the war data. It then fills the time, the group infos and the
 * members, in that order. Each list row is a GroupWarInfoMemberStatsEntry taken from one shared
 * pool.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using drataVio.models.profiles;

namespace prefabs
{
	public class GroupWarDetails : MonoBehaviour
	{
		public GroupWarInfoMemberStatsEntry memberStatsPrefab;
		public GameObject myMemberStatsContainer;
		public GameObject opponentMemberStatsContainer;

		public Text time;
		public Text myName;
		public Logo myLogo;
		public Text myPoints;
		public Text opponentName;
		public Logo opponentLogo;
		public Text opponentPoints;
		

		private drataVio.core.actions.GetGroupWarInfo.GroupWarInfo _groupWar;
		private GOPool<GroupWarInfoMemberStatsEntry> _memberStats;


		public void Init(drataVio.core.actions.GetGroupWarInfo.GroupWarInfo groupWar)
		{
			if (_memberStats == null) {
				_memberStats = GOPool.Create(memberStatsPrefab);
			}
			
			_groupWar = groupWar;

			SetTime();
			SetGroupInfos();
			SetMembers();
		}

		private void SetTime()
		{
			var start = _groupWar.dtStart.ToLocalTime();
			if (!_groupWar.dtEnd.HasValue) {
				time.text = Models.i18n.Get("groupWar.since", "since", Utilities.GetNaturalTime(start));
			}
			else {
				var end = _groupWar.dtEnd.Value.ToLocalTime();

				// A war that ends on its start's local day shows only the end as a short time,
				// giving a text like "<start> - 18:30".
				if (start.Date == end.Date) {
					time.text = Utilities.GetNaturalTime(start) + " - " + end.ToString("t");
				}
				else {
					time.text = Utilities.GetNaturalTime(start) + " - " + Utilities.GetNaturalTime(end);
				}
			}
		}

		private void SetGroupInfos()
		{
			myName.text = Models.group.name;
			myLogo.SetData(Models.group, false);
			// A score that reaches or passes groupWarMaxPoints is made bold and colored #EBEBEB;
			// the text reads like "500 | 500", with the maximum after the bar.
			var myPointsText = _groupWar.points >= Models.con.game.groupWarMaxPoints ? _groupWar.points.ToString("N0").Bold().Color("#EBEBEB") : _groupWar.points.ToString("N0");
			myPoints.text = myPointsText + " | " + Models.con.game.groupWarMaxPoints.ToString("N0");
			opponentName.text = _groupWar.opponent.name;
			opponentLogo.SetData(_groupWar.opponent, false);
			var opponentPointsText = _groupWar.opponentPoints >= Models.con.game.groupWarMaxPoints ? _groupWar.opponentPoints.ToString("N0").Bold().Color("#EBEBEB") : _groupWar.opponentPoints.ToString("N0");
			opponentPoints.text = opponentPointsText + " | " + Models.con.game.groupWarMaxPoints.ToString("N0");
		}

		private void SetMembers()
		{
			// Both sides' rows come from the same pool, so every AddTo for this fill sits between
			// one Mark and one Trim.
			_memberStats.Mark();
			
			// Rows go highest points first; LINQ ordering is stable, so ties keep their order from
			// the war data.
			var myMembers = from x in _groupWar.members orderby x.points descending select x;
			foreach (var stats in myMembers) {
				_memberStats.AddTo(myMemberStatsContainer).SetData(stats);
			}

			var myOpponentMembers = from x in _groupWar.opponentMembers orderby x.points descending select x;
			foreach (var opponent in myOpponentMembers) {
				_memberStats.AddTo(opponentMemberStatsContainer).SetData(opponent);
			}

			_memberStats.Trim();
		}

		public void SetActive(bool activeSelf)
		{
			gameObject.SetActive(activeSelf);
		}
	}
	
    public class GroupWarInfoMemberStatsEntry : MonoBehaviour
    {
        public GameObject shadow;
        public Logo logo;
        public Text memberName;
        public Image rankIcon;
        public Text rankName;
        public Text score;


		public void SetData(drataVio.core.actions.GetGroupWarInfo.GroupWarMemberStats stats)
		{
			logo.SetData(stats.profile, false);
			memberName.text = stats.profile.name;
			rankIcon.sprite = Models.con.GetRankSprite(stats.profile.rank);
			// The rank label key is built from the rank number; for example, rank 3 looks up
			// "rank_3".
			rankName.text = Models.i18n.Get("rank_" + stats.profile.rank);
			// Members with zero or fewer points show the shadow and an empty score instead of "0".
			if (stats.points > 0) {
                shadow.SetActive(false);
				score.text = stats.points.ToString("N0");
			}
			else {
                shadow.SetActive(true);
				score.text = string.Empty;
			}
		}
    }
}
