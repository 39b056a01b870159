/*
 * Spawns the ghost prefab as a child of this object at a random spawn point, at random intervals
 * of minTime to maxTime seconds.
 */
using UnityEngine;

public class ghost_spawn : MonoBehaviour {
	public GameObject ghost;
	public Transform[] spawnPoints;

	public float minTime = 5f;
	public float maxTime = 10f;

	private float _nextSpawnTime;

	private void Start() {
		SetNextSpawnTime();
	}

	private void Update() {
		if (Time.time >= _nextSpawnTime) {
			SpawnGhost();
			SetNextSpawnTime();
		}
	}

	private void SpawnGhost() {
		// The int Range excludes its upper bound, so any index is valid; spawnPoints needs at
		// least one entry.
		Transform randomSpawnPoint = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];

		GameObject newGhost = Instantiate(ghost, randomSpawnPoint.position, randomSpawnPoint.rotation);
		newGhost.transform.SetParent(transform);
	}

	private void SetNextSpawnTime() {
		_nextSpawnTime = Time.time + UnityEngine.Random.Range(minTime, maxTime);
	}
}
