using UnityEngine;

namespace prefabs {
/// <summary>
/// The fixed logo of admin profiles; its image is part of the prefab.
/// </summary>
public class AdminLogo : MonoBehaviour {
}
}
