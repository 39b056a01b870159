/*
 * Fades a hit texture in alpha-blend mode, reading its intensity from a curve over timer time, and
 * destroys this component once intensity reaches zero; with the default curve that is about 1.17
 * seconds after Init.
 */
using drataVio;
using RSG;
using scene;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class DeathOverlay : ScreenOverlay
{
	private IPromise _pendingPromise;

	public AnimationCurve fadeOutCurve = new AnimationCurve(new Keyframe(0f, 1.6f, 0f, 0f), new Keyframe(0.15f, 1.93f, -5.24f, -5.24f), new Keyframe(1.17f, 0f, 0f, 0f));

	public void Init()
	{
		// Calling Init again cancels the earlier fade, so only one timer drives intensity.
		HandlePending();

		blendMode = OverlayBlendMode.AlphaBlend;

		intensity = fadeOutCurve.Evaluate(0f);
		texture = ResourceHolder.hitOverlay;
		overlayShader = Shader.Find("Hidden/BlendModesOverlay");

		_pendingPromise = App.promiseTimer.WaitUntil(
			(timeData) => {
				var elapsedTime = timeData.elapsedTime;
				intensity = fadeOutCurve.Evaluate(elapsedTime);
				return intensity <= 0f;
			}
		).Then(() => DestroyImmediate(this));
	}

	private void HandlePending ()
	{
		if (_pendingPromise != null) {
			App.promiseTimer.Cancel(_pendingPromise);
			_pendingPromise = null;
		}
	}
}
