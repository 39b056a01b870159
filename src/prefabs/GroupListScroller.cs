/*
 * Pages group search results in chunks of 25. SetData starts a new list, and reaching its end
 * requests the next chunk at offset data.Length until a reply comes back with fewer than 25
 * groups.
 */
namespace prefabs
{
	using drataVio.core.actions;

	using SearchResult = drataVio.core.actions.SearchGroup.Result;

	public class GroupListScroller : InfiniteScroller<SearchGroup.GroupScoreProfile>
	{
		private const int CHUNK_SIZE = 25;
		private string _searchTerm;
		private bool _requestRunning;
		private bool _eod;

		public void SetData(SearchGroup.GroupScoreProfile[] profiles, string searchTerm)
		{
			_searchTerm = searchTerm;
			_requestRunning = false;
			_eod = profiles.Length < CHUNK_SIZE;

			SetData(profiles, true);
		}

		protected override void OnEod()
		{
			// The running flag stops repeat requests while one is pending. It is also reset on
			// failure, so a later scroll can try again.
			if (_eod || _requestRunning) return;

			_requestRunning = true;


			var action = new SearchGroup(new ActionButton(), _searchTerm, data.Length);
			
			action.Run(
				delegate (SearchResult result)
				{
					_eod = result.groups.Length < CHUNK_SIZE;
					if (result.groups.Length > 0)
					{
						AddData(result.groups);
					}

					_requestRunning = false;
				}, 
			    
				delegate (SearchResult a)
				{
					_requestRunning = false;
				});
		}
	}
}
