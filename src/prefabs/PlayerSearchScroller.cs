/*
 * Pages player search results into the infinite scroller in chunks of CHUNK_SIZE. When the
 * scroller reaches its end, OnEod loads the next chunk for the stored term, starting at the
 * current data length, and appends it. _requestRunning allows one request at a time, and _eod
 * stops paging once a chunk shorter than CHUNK_SIZE arrives.
 */
using UnityEngine;
using drataVio.core.actions;
using drataVio.models.profiles;

namespace prefabs {
    public class PlayerSearchScroller : InfiniteScroller<IUserProfileable>
    {
        const int CHUNK_SIZE = 25;
        string _searchTerm;
        bool _requestRunning;
        bool _eod;

        public void SetData(IUserProfileable[] profiles, string searchTerm)
        {
            _searchTerm = searchTerm;
            _requestRunning = false;
            // A first page shorter than a full chunk ends paging, so 12 users never page. Exactly
            // 25 triggers one more request, which may come back empty.
            _eod = profiles.Length < CHUNK_SIZE;
            SetData(profiles, true);
        }

        protected override void OnEod()
        {
            if (_eod || _requestRunning)
            {
                return;
            }
            _requestRunning = true;
            // A page that answers after a new search has set its data belongs to the old search
            // and is dropped.
            var loaded = data;
            // The offset is the number of users already loaded, such as 25 after the first page
            // and 50 after the second.
            new SearchUsers(new ActionButton(), _searchTerm, data.Length).Run(result =>
            {
                // A stale reply leaves _requestRunning alone, since the newer SetData already
                // reset it.
                if (data != loaded)
                {
                    return;
                }
                _eod = result.users.Length < CHUNK_SIZE;
                if (result.users.Length > 0)
                {
                    AddData(result.users);
                }
                _requestRunning = false;
            },
            failure =>
            {
                if (data != loaded)
                {
                    return;
                }
                _requestRunning = false;
            });
        }
    }
}
