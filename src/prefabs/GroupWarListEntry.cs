/*
 * Renders one row of the group war list. SetData stores the entry and lets the opponent profile
 * fill in its logo and name through the visitor methods. It then writes the time span, duration,
 * score, result label and colors. The result label and the colors test the same cases in the same
 * order: active, then victory, else defeat. A click fetches the war's full info by its ID and
 * opens it fullscreen in a result page.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class GroupWarListEntry : InfiniteScroller<GetGroupWars.GroupWarEntry>.Entry,
		IProfileView
	{
		public Logo opponentLogo;
		public Text opponentName;
		public Text time;
		public Text duration;
		public Text score;
		public Button result;
		public Text resultText;

		public Color activeColor;
		public Color victoryColor;
		public Color defeatColor;
		
		private GetGroupWars.GroupWarEntry _data;
		
		
		public override void SetData(GetGroupWars.GroupWarEntry data)
		{
			_data = data;
		
			// Double dispatch: only a group opponent writes the logo and name. User, NPC and admin
			// visits leave those fields unchanged.
			_data.opponent.Accept(this);
			
			// A missing end time means the war is still open, so the duration is cleared and the
			// end is shown as question marks.
			if(!_data.dtEnd.HasValue){
				duration.text = string.Empty;
				time.text = Utilities.GetNaturalTime(_data.dtStart.ToLocalTime()) + " - ???";
			}
			else {
				var dur = (_data.dtEnd.Value - _data.dtStart);
				duration.text = Utilities.FormatTime(dur);
				
				// On the same local day only the end clock time follows, as "start - 21:30".
				// Otherwise both ends use the natural-time format.
				if(_data.dtStart.ToLocalTime().Date == _data.dtEnd.Value.ToLocalTime().Date) {
					time.text = Utilities.GetNaturalTime(_data.dtStart.ToLocalTime())  + 
						" - " + _data.dtEnd.Value.ToLocalTime().ToString("t");
				}
				else {
					time.text = Utilities.GetNaturalTime(_data.dtStart.ToLocalTime()) + 
						" - " + Utilities.GetNaturalTime(_data.dtEnd.Value.ToLocalTime());
				}

			}
			
			// N0 adds group separators and no decimals, so 12345 against 800 gives "12,345 : 800"
			// in an English culture.
			score.text = _data.points.ToString("N0") + " : " + _data.opponentPoints.ToString("N0");
			
			SetResultText();
			SetColors();
		}

		private void SetResultText()
		{
			// Active is tested first, so an ongoing war never shows a victory or defeat label.
			if (_data.IsActive())
			{
				resultText.text = Models.i18n.Get("active");
			}
			else if (_data.IsVictory())
			{
				resultText.text = Models.i18n.Get("victory");
			}
			else
			{
				resultText.text = Models.i18n.Get("defeat");
			}
		}

		private void SetColors()
		{
			if (_data.IsActive())
			{
				result.GetComponent<Image>().color = activeColor;
				score.color = activeColor;
			}
			else if (_data.IsVictory())
			{
				result.GetComponent<Image>().color = victoryColor;
				score.color = victoryColor;
			}
			else
			{
				result.GetComponent<Image>().color = defeatColor;
				score.color = defeatColor;
			}
		}

		public void OnClick()
		{
			// The row holds only summary data, so the full war info is requested on each click.
			var get = new GetGroupWarInfo(_data.warID);
			get.Run(result =>
			{
				Fullscreen.Show<GroupWarResult>("groupWarResult", page => page.SetData(result.warInfo, false));
			});
		}

		public void Visit(IUserProfile profile)
		{
		}

		public void Visit(INpcProfile profile)
		{
		}

		public void Visit(IGroupProfile profile)
		{
			opponentLogo.SetData(profile);
			opponentName.text = profile.name;
		}

		public void Visit(IAdminProfile profile)
		{
		}
	}
}
