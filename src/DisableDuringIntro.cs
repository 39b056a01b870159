using UnityEngine;

/// <summary>
/// Marks a HUD game object that is hidden while the intro is running.
/// </summary>
public class DisableDuringIntro : MonoBehaviour {
}
