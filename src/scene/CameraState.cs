/*
 * Immutable camera pose plus pan speed and a lock flag. One constructor captures a live camera and
 * carries over speed and lock from an earlier state; the other takes explicit values and is locked
 * by default.
 */
using UnityEngine;

namespace scene
{
public sealed class CameraState
{
	public readonly Vector3 position;
	public readonly Quaternion rotation;
	public readonly float fieldOfView;
	public readonly float animationSpeed;
	public readonly bool locked;

	public CameraState (Camera camera, CameraState cameraState)
	{
		this.position = camera.transform.localPosition;
		this.rotation = camera.transform.localRotation;
		this.fieldOfView = camera.fieldOfView;
		// cameraState must not be null; only its speed and lock are used.
		this.animationSpeed = cameraState.animationSpeed;
		this.locked = cameraState.locked;
	}

	public CameraState (Vector3 position, Quaternion rotation, float fieldOfView, float animationSpeed, bool locked = true)
	{
		this.position = position;
		this.rotation = rotation;
		this.fieldOfView = fieldOfView;
		this.animationSpeed = animationSpeed;
		this.locked = locked;
	}

	public override string ToString ()
	{
		return this.position + " / " + this.rotation + " / " + this.fieldOfView;
	}
}
}
