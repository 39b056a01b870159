using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;

namespace drataVio.core {
	/// <summary>
	/// Helpers the scripts call on engine and promise types.
	/// </summary>
	public static class Extensions {
		public static void SetActive(this Component component, bool active) {
			component.gameObject.SetActive(active);
		}

		/// <summary>
		/// Instantiates the prefab as the parent's last child, keeping the prefab's local layout.
		/// The Component forms take a Transform or a LayoutGroup alike.
		/// </summary>
		public static GameObject AddInstance(this Component parent, GameObject prefab) {
			return UnityEngine.Object.Instantiate(prefab, parent.transform, false);
		}

		public static GameObject AddInstance(this GameObject parent, GameObject prefab) {
			return parent.transform.AddInstance(prefab);
		}

		public static T AddInstance<T>(this Component parent, T prefab) where T : Component {
			return UnityEngine.Object.Instantiate(prefab, parent.transform, false);
		}

		public static T AddInstance<T>(this GameObject parent, T prefab) where T : Component {
			return parent.transform.AddInstance(prefab);
		}

		/// <summary>
		/// For a prefab held as GameObject: the instance's component of type T.
		/// </summary>
		public static T AddInstance<T>(this GameObject parent, GameObject prefab) where T : Component {
			return parent.AddInstance(prefab).GetComponent<T>();
		}

		public static IEnumerable<GameObject> Children(this GameObject gameObject) {
			var transform = gameObject.transform;
			for (var i = 0; i < transform.childCount; i++) {
				yield return transform.GetChild(i).gameObject;
			}
		}

		/// <summary>
		/// The names from the root down, e.g. "Canvas/Window/Logo", for error messages.
		/// </summary>
		public static string GetPath(this GameObject gameObject) {
			var parent = gameObject.transform.parent;
			return parent == null ? gameObject.name : parent.gameObject.GetPath() + "/" + gameObject.name;
		}

		public static string GetPath(this Component component) {
			return component.gameObject.GetPath();
		}

		// Not an extension, so that it never competes with Enumerable.TakeLast.
		public static IEnumerable<T> TakeLast<T>(IEnumerable<T> source, int count) {
			return Enumerable.TakeLast(source, count);
		}

		/// <summary>
		/// The point where the ray's line meets the plane, also behind the ray's origin.
		/// </summary>
		public static Vector3 GetIntersection(this Plane plane, Ray ray) {
			float enter;
			plane.Raycast(ray, out enter);
			return ray.GetPoint(enter);
		}

		/// <summary>
		/// The wait as a step for Then: it starts when the previous promise resolves.
		/// </summary>
		public static Func<IPromise> WaitForFunc(this IPromiseTimer timer, float seconds) {
			return () => timer.WaitFor(seconds);
		}

		public static Func<IPromise> WaitUntilFunc(this IPromiseTimer timer, Func<TimeData, bool> predicate) {
			return () => timer.WaitUntil(predicate);
		}

		public static string ShortNum(this int num, bool signed = false) {
			return Utilities.ShortNum(num, signed);
		}
	}
}
