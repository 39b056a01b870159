/*
 * Looks up user or group profiles that match a search term via GET. Given recipients are excluded
 * by sending their IDs, split by kind, as a JSON string.
 */
using drataVio.models.messaging;
using drataVio.models.profiles;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace drataVio.core.actions
{
	// Action used to get user or group suggestions based on a search term
	public sealed class GetSuggestions : AbstractUserAction<GetSuggestions.Result>
	{
		public class Result : AResult
		{
			public IProfile[] suggestions;
		}

		private class Exclude
		{
			public List<int> user = new List<int>();
			public List<int> group = new List<int>();

			public Exclude(IEnumerable<Recipient> excludedParticipants)
			{
				foreach(var recipient in excludedParticipants)
				{
					// Only the type "user" goes to the user list; every other type, including
					// null, counts as a group.
					if(recipient.type == "user")
					{
						user.Add(recipient.id);
					}
					else
					{
						group.Add(recipient.id);
					}
				}
			}
		}

		public GetSuggestions(ActionButton button, string searchTerm, IEnumerable<Recipient> excludedParticipants) : base("getSuggestions",
			button, HttpMethod.Get)
		{
			var exclude = new Exclude(excludedParticipants);
			AddField("name", searchTerm);
			// Newtonsoft serializes the two public lists; for example, user 5 and group 9 give
			// {"user":[5],"group":[9]}. A null excludedParticipants makes the foreach in Exclude
			// throw a NullReferenceException.
			AddField("excluded", JsonConvert.SerializeObject(exclude));
		}
	}
}
