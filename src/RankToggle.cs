/*
 * Pairs a UI Toggle with a rank number and passes isOn and interactable straight through to it.
 */
using UnityEngine;
using UnityEngine.UI;


public class RankToggle : MonoBehaviour
{
	public Toggle toggle;
	public int rank;


	public bool isOn {
		get { return toggle.isOn; }
		set { toggle.isOn = value; }
	}

	public bool interactable {
		get { return toggle.interactable; }
		set { toggle.interactable = value; }
	}
}
