using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using drataVio.core;

namespace prefabs {
/// <summary>
/// Scrolling list under a ScrollRect: one entry, an instance of the prefab, per data item under the
/// scroll content. Entries are reused when the data is set again.
/// </summary>
public abstract class InfiniteScroller : MonoBehaviour {
    public ScrollRect scrollRect;
}

/// <summary>
/// OnEod runs when the end of the list is reached: once each time the end comes into view, and
/// again after the data has changed while it stays there, so a loaded page leads to the next.
/// </summary>
public abstract class InfiniteScroller<T> : InfiniteScroller {
    public abstract class Entry : MonoBehaviour {
        /// <summary>
        /// Runs before each SetData, so an entry can read the scroller's current settings.
        /// </summary>
        public virtual void Init(InfiniteScroller scroller) {
        }

        public virtual void SetData(T data) {
        }

        /// <summary>
        /// Gets the scroller's own array, so an entry may replace its item in it.
        /// </summary>
        public virtual void SetData(T[] data, int index) {
            SetData(data[index]);
        }
    }

    public Entry prefab;

    protected T[] data = new T[0];

    private GOPool<Entry> _entries;
    private bool _endReached;

    /// <summary>
    /// Keeps the scroll position unless scrollToTop is set, e.g. for a new search.
    /// </summary>
    public void SetData(T[] data, bool scrollToTop = false) {
        this.data = data;
        _endReached = false;
        if(_entries == null) {
            _entries = GOPool.Create(prefab);
        }
        _entries.Mark();
        AddEntries(0);
        _entries.Trim();

        if(scrollToTop) {
            scrollRect.verticalNormalizedPosition = 1;
            scrollRect.horizontalNormalizedPosition = 0;
        }
    }

    public void AddData(T[] data) {
        int start = this.data.Length;
        this.data = this.data.Concat(data).ToArray();
        _endReached = false;
        AddEntries(start);
    }

    protected virtual void OnEod() {
    }

    private void AddEntries(int start) {
        for(int i = start; i < data.Length; i++) {
            Entry entry = _entries.AddTo(scrollRect.content);
            entry.Init(this);
            entry.SetData(data, i);
        }
    }

    void Update() {
        bool wasReached = _endReached;
        _endReached = data.Length > 0 && IsEndReached();
        if(_endReached && !wasReached) {
            OnEod();
        }
    }

    /// <summary>
    /// Scrolled to the bottom (or right) end of content larger than the view; a list that fits in
    /// its view, as it always does where nothing is laid out, has reached the end when its last
    /// entry is shown.
    /// </summary>
    private bool IsEndReached() {
        Rect content = scrollRect.content.rect;
        Rect view = (scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)scrollRect.transform).rect;
        if(content.height > view.height) {
            return scrollRect.verticalNormalizedPosition <= 0.001f;
        }
        if(content.width > view.width) {
            return scrollRect.horizontalNormalizedPosition >= 0.999f;
        }
        return _entries.Last().gameObject.activeInHierarchy;
    }
}
}
