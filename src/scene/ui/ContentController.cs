/*
 * Forwards a content tag from a UI event to Window.Show to open that window.
 */
using UnityEngine;

namespace scene.ui {
	public class ContentController : MonoBehaviour {

		public prefabs.Window window;
		
		public void ShowWindow(string contentTag){
			prefabs.Window.Show(contentTag);
		}
	}
}
