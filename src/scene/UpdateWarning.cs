/*
 * Button handler that calls App.OpenStore and then App.Quit, in that order.
 */
using UnityEngine;

using drataVio;

namespace scene
{
public class UpdateWarning : MonoBehaviour
{
	public void OnClick()
	{
        App.OpenStore ();
		App.Quit();
	}
}
}
