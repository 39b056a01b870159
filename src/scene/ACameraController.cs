/*
 * Base for scene cameras. It applies CameraState snapshots either at once or through a coroutine
 * pan, and also drives screen fades and culling-mask layer toggles. _animationRunning gates
 * OnCameraReady: a handler added while idle is called immediately, otherwise it waits until the
 * pan ends. After every SetState and every finished pan, the sound controller is moved to the
 * camera and all ready handlers fire.
 */
using System.Collections;

using RSG;
using UnityEngine;

using scene.audio;

namespace scene
{
public abstract class ACameraController : MonoBehaviour
{
	public delegate void OnCameraReadyDelegate (Camera camera);

	private OnCameraReadyDelegate _onCameraReady;
	public Camera camera;
	public scene.ui.ScreenFader screenFader;
	private CameraState _currentState;
	private bool _animationRunning;

	/// <summary>
	/// Adding a handler while no pan runs also invokes it once, immediately, with the current
	/// camera.
	/// </summary>
	public event OnCameraReadyDelegate OnCameraReady
	{
		add
		{
			this._onCameraReady += value;
			if (!this._animationRunning)
			{
				value (this.camera);
			}
		}
		remove
		{
			this._onCameraReady -= value;
		}
	}

	public bool IsAnimating ()
	{
		return this._animationRunning;
	}

	public bool IsLocked ()
	{
		return this._currentState.locked;
	}

	public IPromise FadeOut ()
	{
		return this.screenFader.FadeOut ();
	}

	public IPromise FadeIn ()
	{
		return this.screenFader.FadeIn ();
	}

	public IPromise FadeOutIn ()
	{
		// The fade-in starts only after the fade-out promise resolves.
		return this.FadeOut ().Then ((System.Func<IPromise>) this.FadeIn);
	}

	public IPromise PanTo (CameraState target)
	{
		Promise promise = new Promise ();
		this.StartCoroutine (this.DoPanTo (target, promise));
		return promise;
	}

	private IEnumerator DoPanTo (CameraState target, IPendingPromise promise)
	{
		this._animationRunning = true;
		// The origin takes the live transform but keeps lock and speed from the current state, so
		// the origin's speed, not the target's, sets the pan duration.
		CameraState origin = new CameraState (this.camera, this._currentState);
		float progress = 0f;
		while (true)
		{
			this.camera.transform.localRotation = Quaternion.Lerp (origin.rotation, target.rotation, progress);
			this.camera.transform.localPosition = Vector3.Lerp (origin.position, target.position, progress);
			this.camera.fieldOfView = Mathf.Lerp (origin.fieldOfView, target.fieldOfView, progress);
			if (progress >= 1f)
			{
				break;
			}
			yield return null;
			// Unity's Lerp clamps its parameter to 0..1. With speed 2 at 60 fps, progress grows by
			// about 0.033 per frame, so the pan takes about 30 frames. An overshoot such as 1.02
			// still lands exactly on the target before the loop breaks.
			progress += origin.animationSpeed * Time.deltaTime;
		}

		// The state is committed only after the pan, so IsLocked reports the origin's lock while
		// it animates.
		this._currentState = target;
		this.MoveSoundController ();
		this._animationRunning = false;
		if (this._onCameraReady != null)
		{
			this._onCameraReady (this.camera);
		}
		promise.Resolve ();
	}

	public void SetState (CameraState state)
	{
		this.camera.transform.localPosition = state.position;
		this.camera.transform.localRotation = state.rotation;
		this.camera.fieldOfView = state.fieldOfView;
		this._currentState = state;
		this.MoveSoundController ();
		if (this._onCameraReady != null)
		{
			this._onCameraReady (this.camera);
		}
	}

	private void MoveSoundController ()
	{
		SoundController.Move (this.camera.transform.position);
	}

	public CameraState GetState ()
	{
		// Returns a fresh snapshot of the live transform rather than the stored target.
		return new CameraState (this.camera, this._currentState);
	}

	public void IgnoreLayer (string layerToIgnore)
	{
		// Clears the layer's bit in the mask; layer 8, for example, clears 0x100.
		this.camera.cullingMask &= ~(1 << LayerMask.NameToLayer (layerToIgnore));
	}

	public void UnignoreLayer (string layerToShow)
	{
		this.camera.cullingMask |= 1 << LayerMask.NameToLayer (layerToShow);
	}
}
}
