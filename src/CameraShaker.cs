/*
 * Shakes the attached transform with Perlin noise for a set time, moving local x and y and rolling
 * around z, scaled down over time by a curve. Shake records the starting pose and starts the
 * Shaking coroutine. The coroutine updates once per frame and puts the position back when time
 * runs out. A shake requested while one is running is dropped.
 */
using System.Collections;
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
	private bool _isShaking;

	public float defaultMagnitude = 0.032f;
	public float defaultDuration = 0.3f;
	public float defaultShakeSpeed = 10f;
	public AnimationCurve defaultCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.9f, 0.33f, -2f, -2f), new Keyframe(1f, 0f, -5.65f, -5.65f));

	public float rotationAmount = 100f;

	private Vector3 _originalPosition = Vector3.zero;
	private Vector3 _originalRotation = Vector3.zero;

	public void Shake(
		float magnitude = -1f, float duration = -1f, float shakeSpeed = -1f, AnimationCurve damper = null
	) {
		if (_isShaking) return;

		_isShaking = true;
		_originalPosition = transform.localPosition;
		_originalRotation = transform.localRotation.eulerAngles;

		// -1 is the marker for "use the default", so an explicit -1 can never be requested.
		if (magnitude.Equals(-1f)) magnitude = defaultMagnitude;
		if (duration.Equals(-1f)) duration = defaultDuration;
		if (shakeSpeed.Equals(-1f)) shakeSpeed = defaultShakeSpeed;
		if (damper == null) damper = defaultCurve;

		StartCoroutine(Shaking(magnitude, duration, shakeSpeed, damper));
	}

	private IEnumerator Shaking(
		float magnitude, float duration, float shakeSpeed, AnimationCurve damper
	) {
		float elapsed = 0f;
		while (elapsed < duration) {
			elapsed += Time.deltaTime;

			var dampedMagnitude = damper != null ? damper.Evaluate(elapsed / duration) * magnitude : magnitude;
			// PerlinNoise gives roughly 0 to 1, so subtracting half centres the offset. With
			// magnitude 0.032 and the curve at 1, x and y stay within about ±0.016, and z times
			// rotationAmount 100 gives about ±1.6 degrees of roll.
			var x = Mathf.PerlinNoise(Time.time * shakeSpeed, 0) * dampedMagnitude - dampedMagnitude / 2;
			var y = Mathf.PerlinNoise(0, Time.time * shakeSpeed) * dampedMagnitude - dampedMagnitude / 2;
			var z = Mathf.PerlinNoise(0.5f, Time.time * shakeSpeed * 0.5f) * dampedMagnitude - dampedMagnitude / 2;

			transform.localPosition = new Vector3(_originalPosition.x + x, _originalPosition.y + y, _originalPosition.z);
			transform.localRotation = Quaternion.Euler(_originalRotation + new Vector3(0, 0, z * rotationAmount));

			yield return null;
		}
		transform.localPosition = _originalPosition;
		_isShaking = false;
	}
}
