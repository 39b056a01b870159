using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace drataVio.core {
	public static class GOPool {
		public static GOPool<T> Create<T>(T prefab) where T : Component {
			return new GOPool<T>(prefab);
		}
	}

	/// <summary>
	/// Reusable instances of one prefab for lists that are rebuilt: Mark, then AddTo per entry,
	/// then Trim. AddTo hands out the pooled instances first, in order, and instantiates only when
	/// they run out; Trim hides the ones not handed out since Mark. Count and enumeration cover the
	/// instances handed out since the last Mark.
	/// </summary>
	public sealed class GOPool<T> : IEnumerable<T> where T : Component {
		private readonly T _prefab;
		private readonly List<T> _items = new List<T>();
		private int _used;

		public GOPool(T prefab) {
			_prefab = prefab;
		}

		public int Count {
			get { return _used; }
		}

		public void Mark() {
			// Instances destroyed with their container (e.g. by a scene reload) are dropped.
			_items.RemoveAll(item => item == null);
			_used = 0;
		}

		public T AddTo(GameObject parent) {
			return AddTo(parent.transform);
		}

		public T AddTo(LayoutGroup parent) {
			return AddTo(parent.transform);
		}

		public T AddTo(Transform parent) {
			T item;
			if (_used < _items.Count) {
				item = _items[_used];
				item.transform.SetParent(parent, false);
				item.transform.SetAsLastSibling();
			} else {
				item = parent.AddInstance(_prefab);
				_items.Add(item);
			}
			item.gameObject.SetActive(true);
			_used++;
			return item;
		}

		public void Trim() {
			for (var i = _used; i < _items.Count; i++) {
				_items[i].gameObject.SetActive(false);
			}
		}

		public IEnumerator<T> GetEnumerator() {
			return _items.Take(_used).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
