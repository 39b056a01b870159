/*
 * Adds the fields of a full user profile as plain settable properties. `User` works out the same
 * fields from live models instead.
 */
using System;
using System.Collections.Generic;

namespace drataVio.models.profiles
{
	public class UserProfileable : UserProfile, IUserProfileable
	{
		public drataVio.models.types.Achievement[] latestAchievements { get; set; }

		public string friendStatus { get; set; }

        public int iteration { get; set; }

		public int[] townDecorations { get; set; }
		
		public string[] builtBuildings { get; set; }
		
		public Dictionary<string, DateTime> townVisits { get; set; }
	}
}
