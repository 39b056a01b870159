/*
 * Detailed group profile that adds to IGroupProfile the rank points, members keyed by int, profile
 * text and motd, applying and searching flags, latest achievements and group war totals.
 */
using System.Collections.Generic;
using drataVio.models.types;

namespace drataVio.models.profiles {
	public interface IGroupProfileable : IGroupProfile {
		int rankPoints { get; set; }
		Dictionary<int, Group.Member> members { get; set; }
		string profileText { get; set; }
		string motd { get; set; }
		bool applying { get; set; }
		bool searching { get; set; }

		// Group's latest achievements
		Achievement[] achievements { get; set; }

		// Group war stats
		int groupWarsTotal { get; set; }
		int groupWarsWon { get; set; }
	}
}
