/*
 * Controls one battle unit in the scene: where it is placed, running along a NavMesh path,
 * turning, the shooting animation and its reaction to death. Every timed step runs on a
 * PromiseTimer that only advances when Update ticks it. SetData binds a UnitModel, and when its
 * amount drops to zero the unit plays its death animation. RunToPosition resolves after the agent
 * has slowed to a stop and ProcessDestinationReached has resolved the pending running promise.
 * ShootAt resolves on its timer or when EndShootAnimation has counted down all its loops. Static
 * units never use the agent and are moved by setting the transform.
 */
using System;
using RSG;
using UnityEngine;
using UnityEngine.AI;
using drataVio.models;
using drataVio.core;
using scene;

namespace battle
{
	public class UnitController : MonoBehaviour
	{
		/// <summary>
		/// The slot the unit was last warped or sent to; IsOnTargetPosition reads it, so for
		/// non-static units it must be set before that call.
		/// </summary>
		public PositionController position { get; private set; }
		public UnitModel model { get; private set; }
		/// <summary>
		/// True from SetData until the first arrival; while true, runs use the faster ENTERING
		/// speeds for both animation and agent.
		/// </summary>
		public bool entering { get; private set; }
		/// <summary>
		/// Set once a path exists and cleared on arrival or death; GetRunningPromise polls it.
		/// </summary>
		public bool running { get; private set; }
		public bool dead { get; private set; }

		public GameObject uiContainer;
		public Animator animator;
		public UnitAnimator unitAnim;
		public NavMeshAgent navMeshAgent;

		/// <summary>
		/// When set, the unit is positioned through its transform only, and RunToPosition resolves
		/// at once without moving.
		/// </summary>
		public bool isStatic;

		private Camera _camera;
		/// <summary>
		/// The last unit shot at; after a run ends the unit turns back toward it.
		/// </summary>
		private UnitController _lastTarget;

		private UnitUiController _ui;

		/// <summary>
		/// Holds every wait, poll and rotation in this class, and only advances in Update, so none
		/// of them progress while the component is disabled.
		/// </summary>
		private PromiseTimer _promiseTimer = new PromiseTimer();
		/// <summary>
		/// Resolved on arrival; a newer RunToPosition that sets a destination rejects it with
		/// PromiseCancelledException first.
		/// </summary>
		private Promise _pendingRunningPromise;
		private Promise _pendingShootingPromise;
		/// <summary>
		/// Kept so that a new DoRotate can cancel the rotation still running.
		/// </summary>
		private IPromise _rotationTimerPromise;

		/// <summary>
		/// Cached length of the first animator clip whose name starts with "Shoot"; zero means it
		/// has not been looked up yet.
		/// </summary>
		private float _shotDuration;
		/// <summary>
		/// The number of shot animation cycles still expected; EndShootAnimation resolves the
		/// shooting promise when it reaches zero.
		/// </summary>
		private int _shotAnimationLoops;

		public static readonly int ANIMATOR_SPEED = Animator.StringToHash ("Speed");
		public static readonly int ANIMATOR_DIE = Animator.StringToHash ("Die");
		public static readonly int ANIMATOR_SHOOTING = Animator.StringToHash ("IsShooting");
		public static readonly float ROTATION_SPEED = .6f;
		public static readonly float STOP_RUNNING_DISTANCE = 0.35f;
		public static readonly float STOPPED = 0f;
		public static readonly float ENTERING_SPEED = 1.2f;
		public static readonly float ENTERING_AGENT_SPEED = 5.4f;
		public static readonly float RUNNING_SPEED = 1f;
		public static readonly float RUNNING_AGENT_SPEED = 4.5f;
		/// <summary>
		/// Maps slow-down progress 0..1 to a speed factor: full speed at 0, 0.33 at 0.9 and 0 at 1.
		/// </summary>
		private static readonly AnimationCurve STOPPING_SPEEDS = new AnimationCurve (
			new Keyframe (0f, 1f),
			new Keyframe (0.9f, 0.33f, -2f, -2f),
			new Keyframe (1f, 0f, -5.65f, -5.65f)
		);

		public static readonly float SHOOT = 0f;

		/// <summary>
		/// The subscription marks the unit dead when the amount becomes exactly zero. It then stops
		/// running, shows the overlay, triggers the death animation, hides the UI info and disables
		/// the agent.
		/// </summary>
		public void SetData (UnitModel model) {
			this.model = model;
			unitAnim.Seed(Models.user.userID);
			entering = true;

			model.AmountChanged += (sender, e) =>
			{
				if (e.newAmount == 0) {
					dead = true;
					running = false;
					ShowDeathOverlay();
					animator.SetTrigger (ANIMATOR_DIE);
					uiContainer.GetComponentInChildren<UnitUiController> ().HideAllInfo ();
					navMeshAgent.enabled = false;
				}
			};
		}

		public void WarpToPosition(PositionController newPosition)
		{
			this.position = newPosition;

			WarpToPosition (position.transform.position);
		}

		/// <summary>
		/// A non-static unit is moved with Warp, so the agent's own position follows the teleport.
		/// </summary>
		public void WarpToPosition (Vector3 pos) {
			if (isStatic) {
				this.transform.position = pos;
			} else {
				navMeshAgent.Warp (pos);
			}

		}

		/// <summary>
		/// On the first move, when there is no slot yet, the unit snaps to face the target so the
		/// smooth turn does not start from an arbitrary rotation.
		/// </summary>
		public IPromise RunToPosition (PositionController newPosition) {
			if (this.position == null){
				FaceTo(newPosition.transform);
			}
			this.position = newPosition;
			TurnTo(position.transform);
			return RunToPosition(this.position.transform.position);
		}

		/// <summary>
		/// Resolves at once for static units or when already within stoppingDistance. Otherwise it
		/// runs at full speed until within stoppingDistance + STOP_RUNNING_DISTANCE. It then slows
		/// along STOPPING_SPEEDS until it is inside stoppingDistance, and finishes through
		/// ProcessDestinationReached.
		/// </summary>
		public IPromise RunToPosition (Vector3 pos) {
			if (isStatic) {
				return Promise.Resolved ();
			}

			if (Vector3.Distance (pos, transform.position) <= navMeshAgent.stoppingDistance) {
				return Promise.Resolved ();
			}

			navMeshAgent.SetDestination (pos);

			if (_pendingRunningPromise != null) {
				_pendingRunningPromise.Reject (new PromiseCancelledException ());
			}

			_pendingRunningPromise = new Promise ();

			// Wait for path to be calculated
			return Promise.Race(
				_promiseTimer.WaitFor(2f),
				_promiseTimer.WaitUntil (a => navMeshAgent.hasPath)
			).Then (() => {

				// If the 2 second wait ends with no path, the unit is treated as arrived and
				// warped straight to the target.
				if (!navMeshAgent.hasPath) {
					ProcessDestinationReached ();
					navMeshAgent.Warp (pos);
					return Promise.Resolved ();
				}

				running = true;

				// Running animation
				animator.SetFloat (ANIMATOR_SPEED, entering ? ENTERING_SPEED : RUNNING_SPEED);

				navMeshAgent.speed = entering ? ENTERING_AGENT_SPEED : RUNNING_AGENT_SPEED;

				// Slowing starts STOP_RUNNING_DISTANCE before the stopping distance, compared squared below.
				var slowDownDistance = navMeshAgent.stoppingDistance + STOP_RUNNING_DISTANCE;
				var sqrSlowDownDistance = slowDownDistance * slowDownDistance;
				return _promiseTimer.WaitUntil (a => {

					UpdateUiRotation ();

					return (transform.position - navMeshAgent.destination).sqrMagnitude < sqrSlowDownDistance;

				}).Then (_promiseTimer.WaitUntilFunc (a => {

					UpdateUiRotation ();

					// Example: with stoppingDistance 0.5 and the unit 0.7 from the destination,
					// dist is 0.2. Progress is 1 - 0.2/0.35 ≈ 0.43, which gives a factor between 1
					// and 0.33 on the curve.
					var dist = Vector3.Distance (transform.position, navMeshAgent.destination) - navMeshAgent.stoppingDistance;

					var slowDownProgress = 1f - (dist / STOP_RUNNING_DISTANCE);

					var currentSpeed = STOPPING_SPEEDS.Evaluate (slowDownProgress);
					animator.SetFloat (ANIMATOR_SPEED, currentSpeed * (entering ? ENTERING_SPEED : RUNNING_SPEED));
					navMeshAgent.speed = currentSpeed * (entering ? ENTERING_AGENT_SPEED : RUNNING_AGENT_SPEED);

					return dist <= 0f;
				})).Then(ProcessDestinationReached);

			});
		}

		/// <summary>
		/// Stops the animation and the agent, clears the path and turns toward the last target. It
		/// also serves as the 2 second path-timeout branch, and returns a resolved promise so it
		/// can chain in Then.
		/// </summary>
		IPromise ProcessDestinationReached()
		{
			entering = false;
			running = false;

			// Idle animation
			animator.SetFloat (ANIMATOR_SPEED, STOPPED);
			navMeshAgent.speed = STOPPED;
			navMeshAgent.CompleteOffMeshLink ();
			navMeshAgent.ResetPath ();

			if (_lastTarget != null) {
				TurnTo (_lastTarget.transform);
			}

			// The field is cleared before Resolve, so a callback that starts a new run keeps its
			// new pending promise instead of having it nulled afterwards.
			if (_pendingRunningPromise != null) {
				var p = _pendingRunningPromise;
				_pendingRunningPromise = null;
				p.Resolve ();
			}
			return Promise.Resolved ();
		}

		/// <summary>
		/// Polls each timer tick and resolves on the first tick where running is false.
		/// </summary>
		public IPromise GetRunningPromise () {
			return _promiseTimer.WaitUntil (a => !running);
		}

		/// <summary>
		/// Static units always count as in place.
		/// </summary>
		public bool IsOnTargetPosition () {
			return isStatic || Vector3.Distance (transform.position, position.transform.position) <= navMeshAgent.stoppingDistance;
		}

		/// <summary>
		/// Destroys any earlier UI instance, so each unit carries at most one, and returns the new
		/// instance.
		/// </summary>
		public UnitUiController SetDisplayUi (UnitUiController uiPrefab) {
			if (_ui != null) {
				Destroy (_ui.gameObject);
			}
			return _ui = uiContainer.AddInstance (uiPrefab);
		}

		/// <summary>
		/// The stored camera is used by UpdateUiRotation during run and rotation ticks, and every
		/// frame for static units.
		/// </summary>
		public void RotateUiToCamera (ACameraController cameraController) {
			_camera = cameraController.camera;
			UpdateUiRotation ();
		}

		void UpdateUiRotation () {
			if (_camera) {
				// Looking toward a point one unit behind along the camera's back direction, with
				// the camera's up, keeps the UI plane parallel to the view rather than aimed at
				// the camera position.
				var lookAtPos = uiContainer.transform.position + _camera.transform.rotation * Vector3.back;
				var lookAtUp = _camera.transform.rotation * Vector3.up;
				uiContainer.transform.LookAt (lookAtPos, lookAtUp);
			}
		}

		/// <summary>
		/// The turn is smooth through DoRotate; Done ends the promise chain.
		/// </summary>
		public void TurnTo (Transform target) {
			DoRotate (Quaternion.LookRotation(target.position - transform.position)).Done ();
		}

		/// <summary>
		/// Cancels any rotation in progress, then each tick slerps from the current rotation with t
		/// = ROTATION_SPEED × elapsed seconds. It therefore closes in faster than linearly, and at
		/// 0.6 per second t passes 1 after about 1.67 s, which ends the wait.
		/// </summary>
		IPromise DoRotate (Quaternion targetRotation) {
			if (_rotationTimerPromise != null) {
				_promiseTimer.Cancel (_rotationTimerPromise);
			}

			var rotationProgress = 0f;

			return _rotationTimerPromise = _promiseTimer.WaitWhile (time => {

				rotationProgress = ROTATION_SPEED * time.elapsedTime;
				transform.rotation = Quaternion.Slerp (transform.rotation, targetRotation, rotationProgress);

				UpdateUiRotation ();

				return rotationProgress <= 1f;
			});
		}

		public void FaceTo (Transform target) {
			transform.rotation = Quaternion.LookRotation (target.position - transform.position);
		}

		/// <summary>
		/// Dead units resolve at once. The shooting animation only starts if the unit is not
		/// running. Example: shootTime 2.5 with a 1.0 clip allows 2 loops. The result resolves when
		/// the loops end or shootTime elapses, whichever is first, and then clears the shooting
		/// flag.
		/// </summary>
		public IPromise ShootAt (UnitController target, float shootTime) {
			if (dead) {
				return Promise.Resolved ();
			}

			// Attack animation
			_lastTarget = target;
			TurnTo (_lastTarget.transform);
			animator.SetBool (ANIMATOR_SHOOTING, !running);

			var shotDuration = GetShotDuration ();
			_shotAnimationLoops = (int)Math.Floor (shootTime / shotDuration);

			_pendingShootingPromise = new Promise ();
			return Promise.Race (
				_pendingShootingPromise,
				_promiseTimer.WaitFor(shootTime)
			).Then (() => {
				animator.SetBool (ANIMATOR_SHOOTING, false);
			});
		}

		/// <summary>
		/// Throws if no clip name starts with "Shoot".
		/// </summary>
		private float GetShotDuration () {
			if (_shotDuration > 0) {
				return _shotDuration;
			}

			var clips = animator.runtimeAnimatorController.animationClips;
			foreach (var clip in clips) {
				if (clip.name.StartsWith("Shoot")) {
					return _shotDuration = clip.length;
				}
			}
			throw new Exception("shot duration could not be determined!");

		}

		/// <summary>
		/// Each call counts down one loop; at exactly zero it takes the pending shooting promise,
		/// clears the field and resolves it.
		/// </summary>
		public void EndShootAnimation () {
			if (--_shotAnimationLoops == 0) {
				var promise = _pendingShootingPromise;
				_pendingShootingPromise = null;
				promise.Resolve ();
			}
		}

		/// <summary>
		/// Reuses the DeathOverlay on the main camera, adding one if none exists, and initialises
		/// it again.
		/// </summary>
		public void ShowDeathOverlay () {
			var deathOverlay = Camera.main.gameObject.GetComponent<DeathOverlay> ();
			if (!deathOverlay) {
				deathOverlay = Camera.main.gameObject.AddComponent<DeathOverlay> ();
			}

			deathOverlay.Init ();
		}

		/// <summary>
		/// Ticks every pending timer promise; static units also refresh their UI facing every
		/// frame.
		/// </summary>
		void Update () {
			_promiseTimer.Update (Time.deltaTime);

			if (isStatic) {

				UpdateUiRotation ();

				return;
			}
		}

		/// <summary>
		/// Toggles a child named "vfx"; if there is no such child nothing happens.
		/// </summary>
		public void EnableVfx () {
			var vfx = transform.Find ("vfx");
			if (vfx) {
				vfx.SetActive (true);
			}
		}

		public void DisableVfx () {
			var vfx = transform.Find ("vfx");
			if (vfx) {
				vfx.SetActive (false);
			}
		}
	}
}
