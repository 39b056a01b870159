/*
 * Detailed user profile that adds latest achievements, friend status, an iteration value, town
 * decorations, built buildings and visit times keyed by string.
 */
using System;
using System.Collections.Generic;
using drataVio.models.types;

namespace drataVio.models.profiles {
	public interface IUserProfileable : IUserProfile {
		// User's latest achievements
		Achievement[] latestAchievements { get; set; }

		string friendStatus { get; set; }
		int iteration { get; set; }

		int[] townDecorations { get; set; }
		string[] builtBuildings { get;  set ; }
		Dictionary<string, DateTime> townVisits { get; set; }
	}
}
