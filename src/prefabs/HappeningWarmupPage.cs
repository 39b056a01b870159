/*
 * Warmup page for a happening. On enable it captures the current happening and shows its
 * description with a countdown to its dtEnd. It also shows the coin rewards for first to third
 * place. The timer rewrites the countdown on each callback and closes the page when dtEnd is
 * reached; OnDisable deregisters it.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class HappeningWarmupPage : Page
	{
		public Text description;

		public Text firstAmount;
		public Text secondAmount;
		public Text thirdAmount;

		private TimerController.Timer _timer;
		private All.Happening _happening;
		
		public override string GetTitle()
		{
			return Models.i18n.Get("happening.titlePrefix") + Models.i18n.Get("happening." + Models.all.happening.type + ".title")
			       + Models.i18n.Get("happening.titleSuffix");
		}

		private void OnEnable()
		{
			// The current happening is taken on every enable, so the page counts down to the one
			// the map shows.
			_happening = Models.all.happening;
			
			// Written before the timer is registered, so the text is set without waiting for the
			// timer's first callback.
			SetDescription((_happening.dtEnd - App.ServerNow).TotalSeconds);
			
			// SetDescription fits the remaining-seconds callback directly, and Close runs at
			// dtEnd.
			_timer = TimerController.RegisterTimer(_happening.dtEnd,
				SetDescription, 
				done: Close);
			
			SetRewards();
		}

		private void OnDisable()
		{
			if (_timer != null)
			{
				TimerController.DeregisterTimer(_timer);
				_timer = null;	
			}
		}

		private void SetDescription(double remaining)
		{
			// The translated description is looked up again on each callback, and a bold line with
			// the green countdown follows it.
			var descriptionText = Models.i18n.Get("happening." + _happening.type + ".description") + "\n";
			var colorTime = Utilities.FormatTime(remaining).Color("#00AA3D");
			var happeningStartingText = Models.i18n.Get("happening.start", "start", colorTime).Bold();
			
			description.text = descriptionText + happeningStartingText;
		}

		private void SetRewards()
		{
			// Same config values as the ranking page's leader rewards, formatted with group
			// separators.
			firstAmount.text = Models.con.game.happeningCoinsFirst.ToString("N0");
			secondAmount.text = Models.con.game.happeningCoinsSecond.ToString("N0");
			thirdAmount.text = Models.con.game.happeningCoinsThird.ToString("N0");
		}
	}
}
