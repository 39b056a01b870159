/*
 * Fills the summary panel of a finished group war. Init stores the war info and then writes the
 * times, the scores with hall-of-fame points, the win and loss images, both groups' names and
 * logos, and the three standout players. The own side is taken from the current group model and
 * the opponent from the war info. Start sets the name colors from the static colors, which
 * GroupWarSpecialPlayer also uses.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class GroupWarOverview : MonoBehaviour
	{
		
		/// <summary>
		/// Shared with GroupWarSpecialPlayer, so player names take the color of the side they
		/// belong to.
		/// </summary>
		public static readonly Color myColor = new Color32(1, 173, 239, 255);
		public static readonly Color opponentColor = new Color32(195, 95, 95, 255);
		
		public Sprite victoryImage;
		public Sprite defeatImage;
		
		public Text time;
		public Text duration;
		
		public Logo myLogo;
		public Text myName;
		public Text myScore;
		public Text myHof;
		public Image myResult;

		public Logo opponentLogo;
		public Text opponentName;
		public Text opponentScore;
		public Text opponentHof;
		public Image opponentResult;
		
		public GroupWarSpecialPlayer mostPoints;
		public GroupWarSpecialPlayer mostKilled;
		public GroupWarSpecialPlayer mostOps;

		private GetGroupWarInfo.GroupWarInfo _groupWar;

		private void Start()
		{
			myName.color = myColor;
			opponentName.color = opponentColor;
		}

		public void Init(GetGroupWarInfo.GroupWarInfo groupWar)
		{
			_groupWar = groupWar;
			
			SetTimes();
			SetResults();
			SetGroupInfos();
			
			SetMVP();
			SetMostDangerous();
			SetMostActive();
		}

		private void SetTimes()
		{
			var start = _groupWar.dtStart.ToLocalTime();
			// dtEnd.Value throws when the war has no end, so Init expects a finished war.
			var end = _groupWar.dtEnd.Value.ToLocalTime();

			// The same local day shows only the end clock time; different days show both ends in
			// natural-time format.
			if(start.Date == end.Date) {
				time.text = Utilities.GetNaturalTime(start) + 
					" - " + end.ToString("t");
			}
			else {
				time.text = Utilities.GetNaturalTime(start) + 
					" - " + Utilities.GetNaturalTime(end);
			}
			
			// The span is end minus start, shown in parentheses.
			var dur = end-start;
			duration.text = "(" + Utilities.FormatTime(dur) +")";
		}

		private void SetResults()
		{
			myScore.text = _groupWar.points.ToString("N0");
			opponentScore.text = _groupWar.opponentPoints.ToString("N0");
			
			myHof.text = Models.i18n.Get("groupWarHofPoints",
				"points", _groupWar.hofPoints.ToString("N0"));
			opponentHof.text = Models.i18n.Get("groupWarHofPoints",
				"points", _groupWar.opponentHofPoints.ToString("N0"));
			
			// Anything that is not a victory shows the defeat image for us and the victory image
			// for the opponent; there is no separate draw image.
			if (_groupWar.IsVictory())
			{
				myResult.sprite = victoryImage;
				opponentResult.sprite = defeatImage;
			}
			else
			{
				myResult.sprite = defeatImage;
				opponentResult.sprite = victoryImage;
			}
		}

		private void SetGroupInfos()
		{
			// Our side comes from the current group model, not from the war info.
			myName.text = Models.group.name;
			myLogo.SetData(Models.group, false);

			opponentName.text = _groupWar.opponent.name;
			opponentLogo.SetData(_groupWar.opponent, false);
		}

		private void SetMVP()
		{
			// Each standout slot hides itself when its value is zero, as handled in
			// GroupWarSpecialPlayer.SetData.
			var mvp = _groupWar.GetMVP();
			mostPoints.SetData(mvp.profile, mvp.points);
		}

		private void SetMostDangerous()
		{
			var md = _groupWar.GetMostDangerous();
			mostKilled.SetData(md.profile, md.killed);
		}

		private void SetMostActive()
		{
			var ma = _groupWar.GetMostActive();
			mostOps.SetData(ma.profile, ma.ops);
		}

		public void SetActive(bool activeSelf)
		{
			gameObject.SetActive(activeSelf);
		}
	}
}
