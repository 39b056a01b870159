/*
 * Camera controller for the Halloween town. It switches off its bloom and vignette image effects
 * on start and holds three battle poses.
 */
using scene;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace drataVio.town
{
    public class HalloweenTownCameraController : ACameraController
    {
        public BloomOptimized bloomFilter;
        public VignetteAndChromaticAberration vignetteFilter;

        /// <summary>
        /// Turns both effect components off on the first frame. They stay off unless something
        /// re-enables them.
        /// </summary>
        private void Start()
        {
            bloomFilter.enabled = false;
            vignetteFilter.enabled = false;
        }

        /// <summary>
        /// All three poses hold the same values, so start, middle and end describe one fixed pose.
        /// </summary>
        public static readonly CameraState STATE_BATTLE_START = new CameraState(new Vector3(6.4f, -0.26f, 0f), Quaternion.Euler(1.69f, -16.77f, 5.8f), 6, 1);
        public static readonly CameraState STATE_BATTLE_MIDDLE = new CameraState(new Vector3(6.4f, -0.26f, 0f), Quaternion.Euler(1.69f, -16.77f, 5.8f), 6, 1);
        public static readonly CameraState STATE_BATTLE_END = new CameraState(new Vector3(6.4f, -0.26f, 0f), Quaternion.Euler(1.69f, -16.77f, 5.8f), 6, 1);
    }
}
