/*
 * Button handler that opens the "support" external site and then quits the application.
 */
using UnityEngine;
using drataVio;

namespace scene {
	public class UserBlocked : MonoBehaviour {

		
		public void OnClick(){
			App.OpenExternalSite("support");
			App.Quit();
		}
	}
}
