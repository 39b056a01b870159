/*
 * Drives one cutscene soldier. It prepares the AAction components under its actions transform,
 * moves with a NavMeshAgent, turns smoothly, shoots and dies, and mirrors its state flags into the
 * Animator and audio. Each state change sets private flags and then calls UpdateAnimator, so the
 * animator bools follow running, stopping, shooting and dead. While running, Update watches the
 * agent each frame and calls ProcessDestinationReached, which fires the handlers that
 * RunToPosition set. Rotations run as coroutines gated by the rotating flag, so a new turn waits
 * for the current one to finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using RSG;

namespace drataVio.cutscene.unit {
	public class Unit : MonoBehaviour
	{
		/// <summary>
		/// Key into lastShootTime and shootLoopTime; ShootAt throws KeyNotFoundException unless it
		/// is one of their seven keys.
		/// </summary>
		public string battleType;

		/// <summary>
		/// Per battle type, seconds from the start of a shoot loop to its last shot; ShootAt
		/// subtracts the gap after that shot from the end time.
		/// </summary>
		public static readonly Dictionary<string, float> lastShootTime = new Dictionary<string, float>()
		{
			{"assault", 1.11f},
			{"engineer", 0.01f},
			{"recon", 0.2f},
			{"specops", 1.05f},
			{"support", 0.21f},
			{"trooper", 1.17f},
			{"scarecrow", 3.2f},
		};

		/// <summary>
		/// Per battle type, length in seconds of one shoot loop; ShootAt rounds the requested shoot
		/// time down to whole loops of this length.
		/// </summary>
		public static readonly Dictionary<string, float> shootLoopTime = new Dictionary<string, float>()
		{
			{"assault", 2.1f},
			{"engineer", 1.04f},
			{"recon", 1.14f},
			{"specops", 2.1f},
			{"support", 1.15f},
			{"trooper", 2.15f},
			{"scarecrow", 4.26f},
		};

		/// <summary>
		/// Extra distance beyond stoppingDistance at which Update sets stopping, so the run pose
		/// ends just before the agent arrives.
		/// </summary>
		private const float STOP_RUNNING_OFFSET = 0.2f;
		/// <summary>
		/// Part of a turn done per second in RotateCoroutine; 0.6 makes each turn take about 1/0.6,
		/// or 1.7 seconds.
		/// </summary>
		private const float ROTATION_SPEED = 0.6f;
		public string currentAction;

		public Transform actions;
		public GameObject shadow;
		public Animator animator;
		public NavMeshAgent navMeshAgent;
		public SkinnedMeshRenderer meshRenderer;
		public Texture2D groupPatch;

		public AudioSource shootingAudioSource;
		public AudioSource runAudioSource;
		public AudioSource deadAudioSource;

		public readonly int ANIMATOR_DEAD = Animator.StringToHash("dead");
		public readonly int ANIMATOR_SHOOTING = Animator.StringToHash("shooting");
		public readonly int ANIMATOR_RUNNING = Animator.StringToHash("running");
		public bool rotating { get; private set; }
		public bool running { get; private set; }
		public bool stopping { get; private set; }
		public bool shooting { get; private set; }
		public bool dead { get; private set; }

		public delegate void DestinationReached(Unit unit);

		public event DestinationReached OnDestinationReached;

		private float _endShootTime;

		/// <summary>
		/// Collects the Prepare promise of every AAction component on the actions transform, in
		/// component order.
		/// </summary>
		private List<IPromise> PrepareActions(ACutscene parent)
		{
			var promises = new List<IPromise>();

			foreach (var action in actions.GetComponents<AAction>())
			{
				promises.Add(action.Prepare(parent, this));
			}

			return promises;
		}

		/// <summary>
		/// RSG's Promise.All resolves at once for an empty list, so a unit without actions is ready
		/// immediately.
		/// </summary>
		public IPromise Begin(ACutscene parent)
		{
			return Promise.All(PrepareActions(parent));
		}

		/// <summary>
		/// Checks if the unit is at its target position.
		/// </summary>
		public bool IsOnTargetPosition(Vector3 pos)
		{
			// Straight-line distance, not path length, so a target behind an obstacle can still
			// count as reached.
			var dist = Vector3.Distance(transform.position, pos);

			return dist <= navMeshAgent.stoppingDistance;
		}

		/// <summary>
		/// Sets the rotation of the unit to see towards the target position.
		/// </summary>
		public void SetRotationToTargetPosition(Vector3 pos)
		{
			var direction = pos - transform.position;

			transform.rotation = Quaternion.LookRotation(direction);
		}

		public void SetWorldPosition(Transform pos)
		{
			dead = false;
			// Warp places the agent without a path, so no running state or destination is started.
			navMeshAgent.Warp(pos.position);
			navMeshAgent.transform.localEulerAngles = pos.localEulerAngles;
		}

		/// <summary>
		/// Clears every motion state so UpdateAnimator leaves only the dead flag set; it also stops
		/// the run sound and the path, so the dead unit stays where it fell.
		/// </summary>
		public void Die()
		{
			if(running)
			{
				running = false;
				navMeshAgent.ResetPath();
			}
			if(stopping)
			{
				stopping = false;
			}
			if(shooting)
			{
				shooting = false;
			}
			if(rotating)
			{
				rotating = false;
			}

			dead = true;
			UpdateAnimator();
		}

		public void RunToPosition(Vector3 pos, DestinationReached onDestinationReached = null)
		{
			// Already within stopping distance: nothing starts, and the callback is neither stored
			// nor called.
			var dist = Vector3.Distance(pos, transform.position);
			if (dist <= navMeshAgent.stoppingDistance)
			{
				return;
			}
			navMeshAgent.SetDestination(pos);
			running = true;
			stopping = false;
			UpdateAnimator();

			// A new callback replaces every handler added before; with null, existing handlers
			// stay and fire on the next arrival.
			if (onDestinationReached != null)
			{
				ClearOnDestinationReached();
				OnDestinationReached += onDestinationReached;
			}
		}

		public void SetRotation(Quaternion q)
		{
			StartCoroutine(RotateCoroutine(q));
		}

		public void ShootAt(Transform target, float shootTime)
		{
			// The turn queues behind any rotation in progress, so shooting can start before the
			// unit faces the target.
			StartCoroutine(RotateCoroutine(Quaternion.LookRotation(target.position - transform.position)));

			var shootLoop = shootLoopTime[battleType];
			var shootFinish = lastShootTime[battleType];
			// Whole loops that fit in shootTime, minus the tail after the last shot. Example:
			// assault with shootTime 5 gives Floor(5/2.1)=2 loops, 4.2 s, minus 2.1-1.11=0.99, so
			// 3.21. A shootTime under one loop gives 0 loops and a negative result.
			_endShootTime = Mathf.Floor(shootTime / shootLoop) * shootLoop - (shootLoop - shootFinish);

			shooting = true;
			UpdateAnimator();
		}

		public void LookAt(Transform target)
		{
			StartCoroutine(RotateCoroutine(Quaternion.LookRotation(target.position - transform.position)));
		}

		/// <summary>
		/// Rotates the unit to a given target orientation.
		/// </summary>
		private IEnumerator RotateCoroutine(Quaternion rotation)
		{
			// Waits frame by frame while another turn runs; Unity resumes coroutines one after
			// another, so when the flag clears only the first waiting turn gets through.
			while (rotating)
			{
				yield return 0;
			}

			rotating = true;

			var rotationProgress = 0f;
			while (rotationProgress < 1.0f)
			{
				// t grows by 0.6 per second while each Slerp starts from the current rotation, so
				// the turn eases out and lands exactly on the target when t reaches 1.
				rotationProgress += ROTATION_SPEED * Time.deltaTime;
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Math.Min(1f, rotationProgress));

				yield return 0;
			}

			rotating = false;
		}

		private void UpdateAnimator()
		{
			animator.SetBool(ANIMATOR_DEAD, dead);
			// Shooting shows only while the unit stands; running takes priority.
			animator.SetBool(ANIMATOR_SHOOTING, !running && shooting);
			// The run pose ends once stopping is set, while the run sound below follows running
			// alone and stops only on arrival.
			animator.SetBool(ANIMATOR_RUNNING, running && !stopping);

			if (running && !runAudioSource.isPlaying)
			{
				runAudioSource.Play();
			}
			else if (!running && runAudioSource.isPlaying)
			{
				runAudioSource.Stop();
			}
		}

		private void Update()
		{
			// A path still being computed is skipped so it is not mistaken for a missing path
			// below.
			if (!running || navMeshAgent.pathPending)
			{
				return;
			}

			var pos = transform.position;
			// The shadow follows the unit just above the ground at y = 0.002, and only while it
			// runs.
			shadow.transform.position = new Vector3(pos.x, 0.002f, pos.z);

			// Having no path once computing is done, as after ResetPath, counts as arrival.
			if (!navMeshAgent.hasPath)
			{
				ProcessDestinationReached();
				return;
			}

			if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance + STOP_RUNNING_OFFSET)
			{
				stopping = true;
				UpdateAnimator();
			}

			// Both checks can pass in the same frame: stopping is set, then arrival clears it
			// again.
			if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
			{
				ProcessDestinationReached();
			}
		}

		private void ProcessDestinationReached()
		{
			running = false;
			stopping = false;
			UpdateAnimator();

			navMeshAgent.CompleteOffMeshLink();
			navMeshAgent.ResetPath();

			// Handlers stay subscribed after firing; ClearOnDestinationReached or the next
			// RunToPosition with a callback removes them.
			if (OnDestinationReached != null)
			{
				OnDestinationReached(this);
			}
		}

		public void ClearOnDestinationReached()
		{
			OnDestinationReached = null;
		}

		// Animation Events
		public void DeadSoundStart()
		{
			deadAudioSource.Play();
		}

		public void PlayShootSound()
		{
			if (shootingAudioSource.isPlaying)
			{
				shootingAudioSource.Stop();
			}
			shootingAudioSource.Play();
		}

		/// <summary>
		/// Value from the last ShootAt call; 0 before any call.
		/// </summary>
		public float GetEndShootingTime()
		{
			return _endShootTime;
		}

		public void ShootAnimationEnd()
		{
			// Besides Die, this is the only place that clears shooting.
			shooting = false;
			UpdateAnimator();
		}
	}
}
