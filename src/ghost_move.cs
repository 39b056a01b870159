/*
 * Drifts its object forward at 0.3 units per second and destroys it after 75 seconds.
 */
using UnityEngine;

public class ghost_move : MonoBehaviour {
	private float ghostSpeed = 0.3f;
	private float destroyDelay = 75f;

	private void Start() {
		Destroy(gameObject, destroyDelay);
	}

	private void Update() {
		transform.Translate(Vector3.forward * ghostSpeed * Time.deltaTime);
	}
}
