/*
 * Loads further thread pages of 50 when the list scrolls to its end. A page shorter than 50 marks
 * the end of data. For example, 50 initial threads allow a request at offset 50, and a reply of 20
 * stops further loading. _requestRunning keeps at most one page request open at a time.
 */
using drataVio.core.actions;
using drataVio.models.messaging;
using UnityEngine;

namespace prefabs {
  public class ThreadScroller : InfiniteScroller<Thread> {
    const int CHUNK_SIZE = 50;

    bool _showIgnored;
    string _readAs;

    bool _requestRunning = false;
    bool _eod = false;

    public void SetData(Thread[] threads, bool showIgnored, string readAs) {
      _showIgnored = showIgnored;
      _readAs = readAs;

      // A new list clears the running flag, so the next end of scroll can request at once.
      _requestRunning = false;
      _eod = threads.Length < CHUNK_SIZE;

      SetData(threads);
    }

    public string readAs { get { return _readAs; } }

    protected override void OnEod() {
      if (_eod || _requestRunning) {
        return;
      }

      _requestRunning = true;
      // A page that answers after SetData has replaced the list belongs to the old list and is
      // dropped.
      var loaded = data;
      // The current length is used as the offset of the next page.
      new GetThreads(_readAs, _showIgnored, data.Length)
        .Run(delegate (GetThreads.Result result) {
          if (data != loaded) {
            return;
          }
          _eod = result.threads.Length < CHUNK_SIZE;
          if (result.threads.Length > 0) {
            AddData(result.threads);
          }
          _requestRunning = false;

        },
        delegate (GetThreads.Result a) {
          if (data != loaded) {
            return;
          }
          // The second callback only clears the running flag, so a later end of scroll can try
          // again.
          _requestRunning = false;
        }
      );
    }
  }
}
